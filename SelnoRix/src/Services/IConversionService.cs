/*
 * Converts a batch and returns a summary; progress may be null, and the runner maps summary
 * failures or skips to exit code 1.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IConversionService
{
    Task<ConversionSummary> ConvertAsync(
        IReadOnlyList<ConversionFileDescriptor> files,
        BatchConversionOptions options,
        IProgress<ConversionProgressUpdate>? progress,
        CancellationToken cancellationToken);
}
