/*
 * Collects accepted files and rejected input paths with their reasons.
 */
namespace SelnoRix.Models;

public sealed record RejectedInputPath(string Path, string Reason);

public sealed class FileDiscoveryResult
{
    public List<DiscoveredPublisherFile> Files { get; } = new();
    public List<RejectedInputPath> Rejected { get; } = new();
}
