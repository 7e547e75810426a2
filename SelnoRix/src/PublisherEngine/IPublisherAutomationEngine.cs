/*
 * Converts a batch of prepared jobs through the Publisher engine, reporting progress per file and
 * taking a cancellation token.
 */
namespace SelnoRix.PublisherEngine;

public interface IPublisherAutomationEngine
{
    Task ConvertBatchAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        SelnoRix.Models.BatchConversionOptions options,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken);
}
