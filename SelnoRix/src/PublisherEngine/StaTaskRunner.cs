/*
 * Runs actions one at a time on a single lazily started background STA thread that pumps a WPF
 * Dispatcher. RunAsync passes a semaphore gate, starts or reuses the thread, and queues the action
 * with InvokeAsync. Dispose blocks new work at once and asks the dispatcher to shut down only
 * after the action holding the gate finishes. ShutdownAsync adds a bounded wait for the pump to
 * stop and the thread to exit. After disposal, or once the pump ends for any reason, every
 * RunAsync call throws ObjectDisposedException.
 */
using System.Threading;
using System.Windows.Threading;

namespace SelnoRix.PublisherEngine;

public sealed class StaTaskRunner : IDisposable
{
    private readonly object _sync = new();
    /// <summary>
    /// Admits one action at a time; the shutdown path also takes it, to wait out the running
    /// action.
    /// </summary>
    private readonly SemaphoreSlim _batchGate = new(1, 1);
    /// <summary>
    /// Linked into every wait in RunAsync, so callers queued at the gate or dispatcher are
    /// cancelled when disposal begins.
    /// </summary>
    private readonly CancellationTokenSource _shutdownRequested = new();
    /// <summary>
    /// Completes with the dispatcher once the STA thread has created it, or faults if the thread
    /// fails.
    /// </summary>
    private readonly TaskCompletionSource<Dispatcher> _ready = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly TaskCompletionSource<bool> _pumpStopped = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private Thread? _thread;
    /// <summary>
    /// Int rather than bool so it can be set with Interlocked and read with Volatile.
    /// </summary>
    private int _disposed;

    public async Task RunAsync(Action action, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(action);
        ThrowIfDisposed();
        using var queuedCancellation = CancellationTokenSource.CreateLinkedTokenSource(
            cancellationToken,
            _shutdownRequested.Token);

        await _batchGate.WaitAsync(queuedCancellation.Token).ConfigureAwait(false);
        try
        {
            // Disposal can happen during any await, so the check is repeated before each stage,
            // including inside the queued delegate.
            ThrowIfDisposed();
            cancellationToken.ThrowIfCancellationRequested();
            var dispatcher = await GetDispatcherAsync(queuedCancellation.Token).ConfigureAwait(false);
            ThrowIfDisposed();
            // Passing the linked token lets a queued but not yet started operation be aborted on
            // caller cancellation or disposal.
            await dispatcher.InvokeAsync(() =>
            {
                ThrowIfDisposed();
                cancellationToken.ThrowIfCancellationRequested();
                action();
            }, DispatcherPriority.Normal, queuedCancellation.Token).Task.ConfigureAwait(false);
        }
        finally
        {
            _batchGate.Release();
        }
    }

    /// <summary>
    /// Creates the thread under the lock so concurrent callers never start two; waiting for
    /// readiness happens outside the lock.
    /// </summary>
    private Task<Dispatcher> GetDispatcherAsync(CancellationToken cancellationToken)
    {
        lock (_sync)
        {
            ThrowIfDisposed();
            if (_thread is null)
            {
                var thread = new Thread(DispatchLoop)
                {
                    IsBackground = true,
                    Name = "SelnoRix COM STA dispatcher"
                };
                thread.SetApartmentState(ApartmentState.STA);
                _thread = thread;
                try
                {
                    thread.Start();
                }
                catch (Exception exception)
                {
                    _thread = null;
                    Interlocked.Exchange(ref _disposed, 1);
                    _shutdownRequested.Cancel();
                    _ready.TrySetException(exception);
                    _pumpStopped.TrySetResult(true);
                    throw;
                }
            }
        }
        return _ready.Task.WaitAsync(cancellationToken);
    }

    private void DispatchLoop()
    {
        try
        {
            // Creating the dispatcher here binds it to this STA thread, and the context makes
            // awaits inside actions resume on this thread.
            var dispatcher = Dispatcher.CurrentDispatcher;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
            _ready.TrySetResult(dispatcher);
            // Blocks until the dispatcher shuts down.
            Dispatcher.Run();
        }
        catch (Exception exception)
        {
            _ready.TrySetException(exception);
        }
        finally
        {
            // Whatever ended the pump, the runner is marked disposed and queued callers are
            // cancelled.
            Interlocked.Exchange(ref _disposed, 1);
            _shutdownRequested.Cancel();
            _pumpStopped.TrySetResult(true);
        }
    }

    public void Dispose()
    {
        // Idempotent: only the first call starts shutdown, and it returns without waiting for it.
        if (Interlocked.Exchange(ref _disposed, 1) != 0)
        {
            return;
        }

        _shutdownRequested.Cancel();
        _ = RequestShutdownWhenIdleAsync();
    }

    private async Task RequestShutdownWhenIdleAsync()
    {
        // Non-blocking barrier: already-dispatched COM work finishes before the
        // dispatcher shuts down, while new queued work observes cancellation.
        await _batchGate.WaitAsync().ConfigureAwait(false);
        try
        {
            lock (_sync)
            {
                // The thread was never started, so there is no pump; the stop signal completes at
                // once.
                if (_thread is null)
                {
                    _pumpStopped.TrySetResult(true);
                    return;
                }
            }

            // Throws if the thread failed to start; the catch below absorbs it.
            var dispatcher = await _ready.Task.ConfigureAwait(false);
            if (!dispatcher.HasShutdownStarted && !dispatcher.HasShutdownFinished)
            {
                // Send is the highest priority, so shutdown is handled ahead of other queued work.
                dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
            }
        }
        catch
        {
            // The dispatcher-ready failure has already been surfaced to the caller.
        }
        finally
        {
            _batchGate.Release();
        }
    }

    /// <summary>
    /// Requests dispatcher shutdown, waits up to <paramref name="timeout"/> for the pump
    /// to confirm, then waits for the STA worker thread to terminate, without blocking
    /// the caller's thread. Resolves to <see langword="true"/> when the worker thread has
    /// exited, or <see langword="false"/> if the timeout elapses first.
    /// </summary>
    public async Task<bool> ShutdownAsync(TimeSpan timeout)
    {
        if (timeout <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(timeout));
        }

        lock (_sync)
        {
            // The STA thread would be waiting on a pump that only it can run.
            if (_thread is not null && ReferenceEquals(_thread, Thread.CurrentThread))
            {
                throw new InvalidOperationException("The COM worker cannot wait for its own shutdown.");
            }
        }

        // Started before Dispose so one timeout covers both stages.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Dispose();
        Thread? thread;
        lock (_sync)
        {
            thread = _thread;
        }
        // No thread was ever started, so there is nothing to wait for.
        if (thread is null)
        {
            return true;
        }

        // Stage 1: wait for the pump to confirm dispatcher shutdown (or thread failure).
        try
        {
            await _pumpStopped.Task.WaitAsync(timeout).ConfigureAwait(false);
        }
        catch (TimeoutException)
        {
            return false;
        }

        // Stage 2: wait for the worker thread to finish within the remaining time.
        var remaining = timeout - clock.Elapsed;
        // For example, with a 2 s timeout and the pump stopping at 1.5 s, Join gets the remaining
        // 0.5 s.
        if (remaining <= TimeSpan.Zero)
        {
            return !thread.IsAlive;
        }

        // Join blocks a thread-pool thread instead of the caller.
        return await Task.Run(() => thread.Join(remaining)).ConfigureAwait(false);
    }

    private void ThrowIfDisposed()
    {
        if (Volatile.Read(ref _disposed) != 0)
        {
            throw new ObjectDisposedException(nameof(StaTaskRunner));
        }
    }
}
