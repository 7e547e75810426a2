/*
 * Resolves one file's output path asynchronously, given the paths the batch has already reserved
 * and a cancellation token.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IOutputPathResolver
{
    Task<ResolvedOutputPath> ResolveAsync(
        ConversionFileDescriptor file,
        BatchConversionOptions options,
        ISet<string> reservedPaths,
        CancellationToken cancellationToken);
}
