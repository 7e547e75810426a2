/*
 * Identifies one file's conversion by its id, its source file and its target output path.
 */
namespace SelnoRix.PublisherEngine;

public sealed record PreparedConversionJob(
    Guid FileId,
    string SourcePath,
    string OutputPath);
