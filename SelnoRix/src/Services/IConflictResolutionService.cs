/*
 * Returns the decision for one existing output path, given the silent flag.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IConflictResolutionService
{
    Task<ConflictResolution> ResolveConflictAsync(string outputPath, bool silent, CancellationToken cancellationToken);
}
