/*
 * Watches for Publisher (MSPUB) processes left running after a batch, reporting only and never
 * terminating anything. CaptureAsync records a baseline set of process IDs before work starts.
 * After cleanup, ObserveExitAsync polls for IDs missing from that baseline until none remain or
 * the time budget runs out, logging the result. A failed baseline read disables observation but
 * does not block conversion.
 */
using System.Collections.Generic;
using System.Diagnostics;
using SelnoRix.Logging;

namespace SelnoRix.PublisherEngine;

public sealed class PublisherProcessGuard
{
    /// <summary>
    /// Total time budget, used for both the baseline read and the later exit observation.
    /// </summary>
    private const int ExitObservationTimeoutMilliseconds = 3000;
    private readonly PublisherProcessSnapshotReader _reader;
    /// <summary>
    /// Null when the baseline snapshot failed; ObserveExitAsync then skips observation entirely.
    /// </summary>
    private readonly IReadOnlySet<int>? _existingProcessIds;
    private readonly TimeSpan _observationBudget;
    private readonly TimeSpan _pollInterval;

    private PublisherProcessGuard(
        PublisherProcessSnapshotReader reader,
        IReadOnlySet<int>? existingProcessIds,
        TimeSpan observationBudget,
        TimeSpan pollInterval)
    {
        _reader = reader;
        _existingProcessIds = existingProcessIds;
        _observationBudget = observationBudget;
        _pollInterval = pollInterval;
    }

    /// <summary>
    /// Production defaults: the shared reader, a 3000 ms budget and a 100 ms poll interval.
    /// </summary>
    public static Task<PublisherProcessGuard> CaptureAsync(IAppLogger logger)
        => CaptureAsync(
            logger,
            SharedReader,
            TimeSpan.FromMilliseconds(ExitObservationTimeoutMilliseconds),
            TimeSpan.FromMilliseconds(100));

    internal static async Task<PublisherProcessGuard> CaptureAsync(
        IAppLogger logger,
        PublisherProcessSnapshotReader reader,
        TimeSpan observationBudget,
        TimeSpan pollInterval)
    {
        ArgumentNullException.ThrowIfNull(logger);
        ArgumentNullException.ThrowIfNull(reader);
        // Both spans must be positive; a zero poll interval would leave the loop with no delay
        // between reads.
        if (observationBudget <= TimeSpan.Zero || pollInterval <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(observationBudget));
        }

        // The baseline read is itself bounded by the budget, so a hung process query cannot stall
        // the start of a batch.
        var snapshot = await reader.ReadAsync(observationBudget).ConfigureAwait(false);
        if (snapshot.Status != PublisherProcessSnapshotStatus.Success)
        {
            logger.Warning($"Publisher process baseline unavailable ({snapshot.Status}). Process-exit diagnostics will be skipped; conversion can still run.");
        }

        return new PublisherProcessGuard(
            reader,
            snapshot.Status == PublisherProcessSnapshotStatus.Success ? snapshot.ProcessIds : null,
            observationBudget,
            pollInterval);
    }

    /// <summary>
    /// One reader for all guards, so its single in-flight slot means overlapping reads from
    /// different guards get Busy.
    /// </summary>
    private static readonly PublisherProcessSnapshotReader SharedReader = new(ReadPublisherProcessIds);

    public async Task ObserveExitAsync(IAppLogger logger)
    {
        ArgumentNullException.ThrowIfNull(logger);
        logger.Info("Observing Publisher process exit after batch cleanup; COM dispatcher remains active.");
        if (_existingProcessIds is null)
        {
            logger.Warning("Publisher process observation skipped: no baseline was available. Publisher exit is unverified.");
            return;
        }

        var clock = Stopwatch.StartNew();
        var additionalIds = Array.Empty<int>();
        while (clock.Elapsed < _observationBudget)
        {
            // Passing the remaining budget keeps each read from outlasting the overall deadline.
            var remaining = _observationBudget - clock.Elapsed;
            var snapshot = await _reader.ReadAsync(remaining).ConfigureAwait(false);
            if (snapshot.Status != PublisherProcessSnapshotStatus.Success)
            {
                logger.Warning($"Publisher process observation inconclusive ({snapshot.Status}). COM work has ended; no process was terminated.");
                return;
            }
            // IDs not in the baseline, sorted for stable log output; for example, baseline {100}
            // and snapshot {100, 240} give [240].
            additionalIds = snapshot.ProcessIds
                .Where(id => !_existingProcessIds.Contains(id))
                .OrderBy(id => id)
                .ToArray();
            // Success: every Publisher process now running was already there at capture.
            if (additionalIds.Length == 0)
            {
                logger.Info("Publisher process observation: no additional Publisher process IDs are present in this snapshot.");
                return;
            }

            remaining = _observationBudget - clock.Elapsed;
            if (remaining <= TimeSpan.Zero)
            {
                break;
            }

            // Sleeps for the shorter of the poll interval and the remaining budget, so the final
            // wait ends at the deadline.
            await Task.Delay(remaining < _pollInterval ? remaining : _pollInterval).ConfigureAwait(false);
        }

        // A successful snapshot with no extra IDs returns early, so an empty array here means no
        // snapshot completed inside the loop.
        if (additionalIds.Length > 0)
        {
            logger.Warning("Publisher process observation ended: additional PID(s) "
                + string.Join(", ", additionalIds)
                + " were present in the last snapshot. They were left untouched because ownership is not proven. Process cleanup remains unverified.");
        }
        else
        {
            logger.Warning("Publisher process observation timed out before a usable snapshot. Publisher exit is unverified.");
        }
    }

    /// <summary>
    /// Collects the IDs of processes named MSPUB and disposes every Process object, even if reading
    /// an ID throws.
    /// </summary>
    private static HashSet<int> ReadPublisherProcessIds()
    {
        var processes = Process.GetProcessesByName("MSPUB");
        try
        {
            return processes.Select(process => process.Id).ToHashSet();
        }
        finally
        {
            foreach (var process in processes)
            {
                process.Dispose();
            }
        }
    }
}
