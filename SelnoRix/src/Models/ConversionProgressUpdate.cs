/*
 * Nullable fields let one update carry only what changed, for a single file, the batch, or both.
 */
namespace SelnoRix.Models;

public sealed class ConversionProgressUpdate
{
    public Guid? FileId { get; init; }
    public ConversionStatus? Status { get; init; }
    public string? OutputPath { get; init; }
    public int? FileProgress { get; init; }
    public string? ErrorMessage { get; init; }
    public string? Message { get; init; }
    public BatchProgressSnapshot? Batch { get; init; }
}
