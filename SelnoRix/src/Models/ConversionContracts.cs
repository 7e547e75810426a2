/*
 * Immutable records passed through a conversion run: a per-file descriptor, a batch progress
 * snapshot and an end-of-run summary.
 */
using SelnoRix.Utilities;

namespace SelnoRix.Models;

public sealed record ConversionFileDescriptor(Guid Id, string SourcePath, string SourceRoot)
{
    public string FileName => Path.GetFileName(SourcePath);
}

public sealed record BatchProgressSnapshot(
    int TotalFiles,
    int CompletedFiles,
    int FailedFiles,
    int SkippedFiles,
    int CancelledFiles,
    int RemainingFiles,
    double OverallPercentage,
    string? CurrentFile,
    string? CurrentOutputFile,
    TimeSpan Elapsed,
    TimeSpan? EstimatedRemaining,
    double FilesPerMinute,
    string StatusText);

public sealed record ConversionSummary(
    int TotalFiles,
    int CompletedFiles,
    int FailedFiles,
    int SkippedFiles,
    int CancelledFiles,
    TimeSpan Elapsed)
{
    /// <summary>
    /// Cancelled files count as failures too, so FailedFiles 0 with CancelledFiles 1 still gives
    /// true.
    /// </summary>
    public bool HasFailures => FailedFiles > 0 || CancelledFiles > 0;
    public bool HasSkips => SkippedFiles > 0;
}
