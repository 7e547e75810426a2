/*
 * Takes process-ID snapshots on a dedicated background thread and bounds the wait with a timeout.
 * Only one snapshot runs at a time per reader, guarded by an interlocked flag. A read that times
 * out leaves its thread running and the flag set until that thread finishes, so reads in the
 * meantime return Busy. Every failure is returned as a status with an empty ID set, never thrown.
 */
using System.Threading;

namespace SelnoRix.PublisherEngine;

internal sealed record PublisherProcessSnapshot(
    PublisherProcessSnapshotStatus Status,
    IReadOnlySet<int> ProcessIds)
{
    /// <summary>
    /// Failures carry an empty set so callers can read ProcessIds without a null check.
    /// </summary>
    internal static PublisherProcessSnapshot Failure(PublisherProcessSnapshotStatus status)
        => new(status, new HashSet<int>());
}

internal sealed class PublisherProcessSnapshotReader
{
    private readonly Func<HashSet<int>> _readSnapshot;
    private int _inFlight;

    internal PublisherProcessSnapshotReader(Func<HashSet<int>> readSnapshot)
    {
        _readSnapshot = readSnapshot ?? throw new ArgumentNullException(nameof(readSnapshot));
    }

    internal async Task<PublisherProcessSnapshot> ReadAsync(TimeSpan timeout)
    {
        if (timeout <= TimeSpan.Zero)
        {
            return PublisherProcessSnapshot.Failure(PublisherProcessSnapshotStatus.TimedOut);
        }
        // Atomically claims the single slot; 1 means a snapshot thread is still running.
        if (Interlocked.CompareExchange(ref _inFlight, 1, 0) != 0)
        {
            return PublisherProcessSnapshot.Failure(PublisherProcessSnapshotStatus.Busy);
        }

        // Continuations run asynchronously so the awaiting code does not continue on the snapshot
        // thread.
        var completion = new TaskCompletionSource<PublisherProcessSnapshot>(TaskCreationOptions.RunContinuationsAsynchronously);
        try
        {
            var thread = new Thread(() =>
            {
                PublisherProcessSnapshot snapshot;
                try
                {
                    snapshot = new PublisherProcessSnapshot(
                        PublisherProcessSnapshotStatus.Success,
                        new HashSet<int>(_readSnapshot()));
                }
                catch (Exception)
                {
                    snapshot = PublisherProcessSnapshot.Failure(PublisherProcessSnapshotStatus.Unavailable);
                }
                finally
                {
                    // The slot is freed before the result is published, and also when the delegate
                    // throws.
                    Interlocked.Exchange(ref _inFlight, 0);
                }

                completion.TrySetResult(snapshot);
            })
            {
                IsBackground = true,
                Name = "SelnoRix process snapshot (MTA)"
            };
            if (OperatingSystem.IsWindows())
            {
                // On Windows the thread joins the multithreaded apartment, keeping the query
                // independent of any STA thread.
                thread.SetApartmentState(ApartmentState.MTA);
            }
            thread.Start();
        }
        catch (Exception)
        {
            // If the thread cannot be created or started, the slot is released so later reads are
            // not stuck at Busy.
            Interlocked.Exchange(ref _inFlight, 0);
            return PublisherProcessSnapshot.Failure(PublisherProcessSnapshotStatus.Unavailable);
        }

        try
        {
            return await completion.Task.WaitAsync(timeout).ConfigureAwait(false);
        }
        catch (TimeoutException)
        {
            // Only the wait is abandoned; the thread keeps running, and its late result is
            // discarded.
            return PublisherProcessSnapshot.Failure(PublisherProcessSnapshotStatus.TimedOut);
        }
    }
}
