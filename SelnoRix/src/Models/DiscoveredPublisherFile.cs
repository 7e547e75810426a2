/*
 * An accepted input file paired with its source root path.
 */
namespace SelnoRix.Models;

public sealed record DiscoveredPublisherFile(string FullPath, string SourceRoot);
