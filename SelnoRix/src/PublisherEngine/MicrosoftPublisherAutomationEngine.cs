/*
 * Converts Microsoft Publisher files to PDF through COM automation, and the same class plays one
 * of two roles depending on an environment variable. In the GUI role, each job starts a copy of
 * this executable as a child worker, waits up to five minutes for it to exit, and then closes the
 * Publisher instance the child recorded. It then judges success from the exit code and from
 * whether the PDF exists. In the worker role, jobs run inside one StaTaskRunner callback that
 * creates one Publisher application, opens, exports and closes each document in turn, and then
 * calls Quit(). The two roles share a per-file PID file whose path travels through a second
 * environment variable: the worker writes "pid|startTicks" for the MSPUB process behind
 * Publisher's active window, and the parent reads that file to end only that process, after
 * checking its name and start time.
 */
using Microsoft.Win32;
using SelnoRix.Logging;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SelnoRix.PublisherEngine;

/// <summary>
/// Holds one StaTaskRunner for its whole lifetime, and both Dispose and ShutdownAsync release it.
/// The same instance code serves the GUI role and the worker role.
/// </summary>
public sealed class MicrosoftPublisherAutomationEngine(IAppLogger logger) : IPublisherAutomationEngine, IDisposable
{
    // The GUI never automates Microsoft Publisher on its own UI thread.
    // Every Publisher COM call, document object and COM worker callback lives inside a
    // dedicated worker process of this executable, not inside the GUI process.
    private readonly StaTaskRunner _staTaskRunner = new();
    /// <summary>
    /// The parent sets this to "1" in the child's environment. IsIsolatedWorkerProcess compares it
    /// ordinally, so any other value, such as "true" or " 1", leaves the process in the GUI role.
    /// </summary>
    private const string WorkerEnvironmentVariable = "P2P_PUBLISHER_WORKER";
    /// <summary>
    /// Carries the path of the per-file PID file to the worker. The worker writes the file, and the
    /// parent reads it and then deletes it.
    /// </summary>
    private const string WorkerPidFileEnvironmentVariable = "P2P_PUBLISHER_PID_FILE";
    /// <summary>
    /// Applies to one worker at a time. A batch of three files can therefore run for up to three
    /// times this long.
    /// </summary>
    private static readonly TimeSpan WorkerTimeout = TimeSpan.FromMinutes(5);
    /// <summary>
    /// How long the owned MSPUB process is given to exit by itself after its worker ends before it
    /// is killed.
    /// </summary>
    private static readonly TimeSpan OwnedPublisherExitGrace = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Does no awaiting itself. The role check only decides which task is returned to the caller.
    /// </summary>
    public Task ConvertBatchAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        SelnoRix.Models.BatchConversionOptions options,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        if (IsIsolatedWorkerProcess())
        {
            // The worker process is marked by an environment variable set by the GUI process.
            // Inside the worker the jobs run on the STA thread of this process, where the COM
            // calls are made.
            logger.Info($"Microsoft Publisher batch queued for the message-pumped COM STA ({jobs.Count} file(s)).");
            return RunPublisherSessionAsync(jobs, progress, cancellationToken);
        }

        // On this path the process only launches and supervises children, and no Publisher COM
        // object is created here.
        logger.Info($"Starting {jobs.Count} Publisher file(s) in isolated worker process(es). The GUI process will not own Publisher COM state.");
        return ConvertBatchWithIsolatedWorkersAsync(jobs, progress, cancellationToken);
    }

    private async Task ConvertBatchWithIsolatedWorkersAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        // One file equals one worker process. If Publisher blocks on Open, Export or a
        // modal error window, only that helper process is affected; the GUI backend is
        // not the COM apartment that is waiting on Publisher.
        foreach (var job in jobs)
        {
            // Checked between files, so cancellation stops the batch before the next worker is
            // launched. A worker that is already running is stopped through the same token passed
            // down below.
            cancellationToken.ThrowIfCancellationRequested();
            // Each file is awaited before the next one starts, so this loop never has more than
            // one worker running at a time.
            await ConvertOneWithIsolatedWorkerAsync(job, progress, cancellationToken).ConfigureAwait(false);
        }
    }

    private async Task ConvertOneWithIsolatedWorkerAsync(
        PreparedConversionJob job,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        var fileName = Path.GetFileName(job.SourcePath);
        // One shared temp folder holds every PID file. CreateDirectory does nothing if the folder
        // already exists.
        var ownershipDirectory = Path.Combine(Path.GetTempPath(), "SelnoRix", "PublisherWorker");
        Directory.CreateDirectory(ownershipDirectory);
        // Identity is recorded by the worker once Publisher exposes its window.
        // A fresh PID file name per file avoids stale or reused process identities.
        var pidFile = Path.Combine(ownershipDirectory, $"{Guid.NewGuid():N}.pid");
        // Stays null until Process.Start succeeds, so the generic catch and the finally block can
        // tell whether there is a child to kill or dispose.
        Process? worker = null;

        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            // 10 percent marks the launch. The parent sees only the child's exit code and output
            // file, so the next report for this file is either 100 or 0.
            progress.Report(new PublisherFileProgress(
                job.FileId,
                job.SourcePath,
                job.OutputPath,
                Models.ConversionStatus.Converting,
                10,
                "Starting isolated Publisher worker for " + fileName));

            // The worker is another instance of this same executable, so the path of the running
            // process is needed. That path is null when it cannot be determined.
            var executablePath = Environment.ProcessPath;
            if (string.IsNullOrWhiteSpace(executablePath) || !File.Exists(executablePath))
            {
                throw new InvalidOperationException("SelnoRix could not determine its executable path for the isolated Publisher worker.");
            }

            var startInfo = new ProcessStartInfo
            {
                FileName = executablePath,
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = AppContext.BaseDirectory
            };
            // Each value is a separate ArgumentList entry, so source and output paths that contain
            // spaces need no manual quoting.
            startInfo.ArgumentList.Add(job.SourcePath);
            startInfo.ArgumentList.Add(job.OutputPath);
            startInfo.ArgumentList.Add("/engine:publisher");
            startInfo.ArgumentList.Add("/overwrite:replace");
            startInfo.ArgumentList.Add("/silent");
            // Entries added here go only into the child's environment block, which starts as a
            // copy of this process's environment. This is what makes IsIsolatedWorkerProcess true
            // inside the worker.
            startInfo.Environment[WorkerEnvironmentVariable] = "1";
            startInfo.Environment[WorkerPidFileEnvironmentVariable] = pidFile;

            // Process.Start returns null when no new process was started. That case becomes an
            // exception, which the generic catch below handles with worker still null.
            worker = Process.Start(startInfo)
                ?? throw new InvalidOperationException("The isolated Publisher worker could not be started.");
            logger.Info($"Publisher worker PID {worker.Id} started for {fileName}.");

            try
            {
                // The token cancels both waits, and WaitAsync adds the five-minute ceiling. The
                // timeout throws TimeoutException while the child keeps running, which is why the
                // handler below must kill it.
                await worker.WaitForExitAsync(cancellationToken).WaitAsync(WorkerTimeout, cancellationToken).ConfigureAwait(false);
            }
            catch (TimeoutException)
            {
                logger.Error($"{fileName}: Publisher conversion exceeded the {WorkerTimeout.TotalMinutes:0}-minute worker timeout.");
                // The worker tree is killed first, then its recorded Publisher is closed, and a
                // failure is reported without throwing so the batch continues with the next file.
                TryTerminateWorker(worker, fileName);
                await CleanupOwnedPublisherProcessAsync(pidFile, fileName).ConfigureAwait(false);
                progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Failed, 0, "Publisher worker timed out", "Microsoft Publisher did not return from the conversion in time."));
                return;
            }
            catch (OperationCanceledException)
            {
                // Cleans up the same way as a timeout but then rethrows. The outer
                // OperationCanceledException handler passes the exception on, so the batch loop
                // stops, and the finally block still runs.
                TryTerminateWorker(worker, fileName);
                await CleanupOwnedPublisherProcessAsync(pidFile, fileName).ConfigureAwait(false);
                progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Cancelled, 0, "Cancelled", "Cancelled by user."));
                throw;
            }

            // Close the Publisher instance this exact worker owned before judging success.
            await CleanupOwnedPublisherProcessAsync(pidFile, fileName).ConfigureAwait(false);

            // Success needs both a zero exit code and the PDF on disk. ExitCode can be read here
            // because the wait above finished normally.
            if (worker.ExitCode == 0 && File.Exists(job.OutputPath))
            {
                logger.Success("Isolated Publisher worker completed: " + job.OutputPath);
                progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Completed, 100, "Exported " + Path.GetFileName(job.OutputPath)));
                return;
            }

            // Separates a clean exit that produced no file from a failing exit; for example, exit
            // code 1 gives "The Publisher worker exited with code 1."
            var message = worker.ExitCode == 0
                ? "The Publisher worker exited without creating the PDF file."
                : $"The Publisher worker exited with code {worker.ExitCode}.";
            logger.Error(fileName + ": " + message);
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Failed, 0, "Publisher worker failed", message));
        }
        catch (OperationCanceledException)
        {
            // Placed before the generic catch so cancellation reaches the batch loop instead of
            // being reported as an ordinary failure.
            throw;
        }
        catch (Exception exception)
        {
            // Also reached for startup errors, such as a missing executable path or a null
            // Process.Start, where worker is still null and there is nothing to kill.
            if (worker is not null)
            {
                TryTerminateWorker(worker, fileName);
            }
            await CleanupOwnedPublisherProcessAsync(pidFile, fileName).ConfigureAwait(false);

            // A fallback text is passed along with the exception. The resulting message is both
            // logged and shown as this file's error.
            var friendly = ExceptionFormatter.ToFriendlyMessage(exception, "The isolated Publisher worker could not convert this file.");
            logger.Error(fileName + ": " + friendly, exception);
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Failed, 0, "Publisher worker failed", friendly));
        }
        finally
        {
            // Runs on every path, including rethrown cancellation. The PID file is removed so the
            // shared temp folder does not collect one file per conversion.
            worker?.Dispose();
            TryDeleteFile(pidFile);
        }
    }

    /// <summary>
    /// True only in a process whose environment holds exactly "1" under the worker variable, as set
    /// for children started by ConvertOneWithIsolatedWorkerAsync.
    /// </summary>
    private static bool IsIsolatedWorkerProcess()
    {
        return string.Equals(Environment.GetEnvironmentVariable(WorkerEnvironmentVariable), "1", StringComparison.Ordinal);
    }

    /// <summary>
    /// Best-effort: any failure, including the process exiting between the HasExited check and
    /// Kill, is logged as a warning and not thrown, because every caller is already on a failure or
    /// cleanup path.
    /// </summary>
    private void TryTerminateWorker(Process worker, string fileName)
    {
        try
        {
            if (worker.HasExited)
            {
                return;
            }

            logger.Warning($"Stopping isolated Publisher worker PID {worker.Id} for {fileName}.");
            // Killing the whole tree also ends children that the worker started. The Publisher
            // instance is still cleaned up separately afterwards through its recorded identity.
            worker.Kill(entireProcessTree: true);
            // Use a synchronous bounded confirmation on this cleanup path.
            worker.WaitForExit(5000);
        }
        catch (Exception exception)
        {
            logger.Warning($"Could not stop Publisher worker PID {worker.Id}: {exception.Message}");
        }
    }

    /// <summary>
    /// Reads the identity the worker wrote and confirms that the PID still names an MSPUB process
    /// started within two seconds of the recorded time. It then gives that process three seconds to
    /// exit before killing it and waiting two more seconds.
    /// </summary>
    private async Task CleanupOwnedPublisherProcessAsync(string pidFile, string fileName)
    {
        var identity = TryReadOwnedPublisherIdentity(pidFile);
        if (identity is null)
        {
            // No PID was recorded, or the PID file was unreadable.
            // Never guess which MSPUB.EXE is safe to close.
            return;
        }

        Process? publisherProcess = null;
        try
        {
            // Only close this exact owned PID. If it does not exit within the grace
            // period, the identity-checked PID below is terminated as a final cleanup step.
            publisherProcess = Process.GetProcessById(identity.Value.ProcessId);

            // A PID that now belongs to some other program is left alone. ProcessName has no
            // ".exe" suffix, and the comparison ignores case.
            if (!string.Equals(publisherProcess.ProcessName, "MSPUB", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            DateTime processStart;
            try
            {
                // StartTime is local time, so it is converted to UTC to match the ticks the worker
                // stored from StartTime.ToUniversalTime(). Reading it can fail for a process that
                // cannot be queried.
                processStart = publisherProcess.StartTime.ToUniversalTime();
            }
            catch
            {
                // Without a start-time witness, a reused PID cannot be proven ours.
                return;
            }

            var identityStart = new DateTime(identity.Value.StartTimeUtcTicks, DateTimeKind.Utc);
            // Allows two seconds of difference between the two readings. Readings 1.5 s apart
            // pass, while a PID reused by a process that started a minute later is rejected.
            if (Math.Abs((processStart - identityStart).TotalSeconds) > 2)
            {
                logger.Warning($"Publisher PID {identity.Value.ProcessId} identity changed before cleanup; it was left untouched.");
                return;
            }

            try
            {
                // The usual case is that Publisher exits by itself after the worker's Quit(). This
                // wait has no token, so only the three-second bound limits it.
                await publisherProcess.WaitForExitAsync().WaitAsync(OwnedPublisherExitGrace).ConfigureAwait(false);
                return;
            }
            catch (TimeoutException)
            {
                // Still running after the grace period; terminated below.
            }

            // Checked again because the process may have exited just after the timeout fired.
            if (!publisherProcess.HasExited)
            {
                logger.Warning($"Owned Microsoft Publisher PID {identity.Value.ProcessId} remained after worker completion for {fileName}; terminating that isolated instance.");
                publisherProcess.Kill(entireProcessTree: true);
                try
                {
                    // A fixed two-second confirmation after Kill. A timeout here is only logged,
                    // because nothing further is attempted.
                    await publisherProcess.WaitForExitAsync().WaitAsync(TimeSpan.FromSeconds(2)).ConfigureAwait(false);
                }
                catch (TimeoutException)
                {
                    logger.Warning($"Owned Publisher PID {identity.Value.ProcessId} did not confirm exit after termination request.");
                }
            }
        }
        catch (ArgumentException)
        {
            // No process currently has the recorded PID.
        }
        catch (InvalidOperationException)
        {
            // Existing process handle has become stale; treat as already gone.
        }
        catch (Exception exception)
        {
            logger.Warning("Owned Publisher process cleanup could not be verified for " + fileName + ": " + exception.Message);
        }
        finally
        {
            // Releases only the Process handle and does not affect the Publisher process itself.
            publisherProcess?.Dispose();
        }
    }

    /// <summary>
    /// Expects exactly "pid|ticks"; for example, "4120|5000" yields PID 4120. Extra separators,
    /// signs, inner whitespace, zero values or any I/O error yield null, and the caller then skips
    /// cleanup.
    /// </summary>
    private static PublisherProcessIdentity? TryReadOwnedPublisherIdentity(string pidFile)
    {
        try
        {
            if (!File.Exists(pidFile))
            {
                return null;
            }

            var text = File.ReadAllText(pidFile).Trim();
            var parts = text.Split('|');
            if (parts.Length != 2
                || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out var processId)
                || !long.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out var startTicks)
                || processId <= 0
                || startTicks <= 0)
            {
                return null;
            }

            return new PublisherProcessIdentity(processId, startTicks);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Swallows every exception. Each conversion uses a new GUID name, so a leftover file is never
    /// read again by this class.
    /// </summary>
    private static void TryDeleteFile(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Worker-role batch: records the MSPUB baseline, runs every job inside one STA callback, and
    /// only after that callback returns asks the guard to observe exits.
    /// </summary>
    private async Task RunPublisherSessionAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        logger.Info("Microsoft Publisher COM worker callback is isolated from the GUI process.");

        // The baseline of running MSPUB processes lets the worker report, after the batch, any
        // Publisher instance that did not exit; the guard only logs.
        var processGuard = await PublisherProcessGuard.CaptureAsync(logger).ConfigureAwait(false);
        // The same token flows into ConvertBatchOnSta, which checks it before each file and again
        // inside ConvertOne.
        await _staTaskRunner.RunAsync(() =>
        {
            logger.Info("Microsoft Publisher COM STA batch callback started.");
            try
            {
                ConvertBatchOnSta(jobs, progress, cancellationToken);
            }
            finally
            {
                logger.Info("Microsoft Publisher COM STA batch callback cleanup finished.");
            }
        }, cancellationToken)
        .ConfigureAwait(false);

        // Awaited after the STA callback has already called Quit(), so the comparison runs once
        // this worker's Publisher instance has been asked to close.
        await processGuard.ObserveExitAsync(logger).ConfigureAwait(false);
        logger.Info("Microsoft Publisher COM worker callback returned. The worker process will now exit.");
    }

    /// <summary>
    /// Releases only the STA runner and never touches Publisher processes.
    /// </summary>
    public void Dispose()
    {
        _staTaskRunner.Dispose();
    }

    /// <summary>
    /// Reports whether the COM dispatcher stopped within the timeout. In the worker role it
    /// disposes the runner at once and returns true without waiting.
    /// </summary>
    public async Task<bool> ShutdownAsync(TimeSpan timeout)
    {
        if (IsIsolatedWorkerProcess())
        {
            logger.Info("Isolated Publisher worker is exiting; COM dispatcher teardown is delegated to process termination.");
            _staTaskRunner.Dispose();
            return true;
        }

        logger.Info("Stopping Microsoft Publisher COM dispatcher.");
        var exited = await _staTaskRunner.ShutdownAsync(timeout).ConfigureAwait(false);

        if (exited)
        {
            logger.Info("Microsoft Publisher COM dispatcher thread exited.");
        }
        else
        {
            // Never terminate an arbitrary process here.  A dialog or unusually slow
            // Publisher save can outlive the timeout.
            logger.Warning("Microsoft Publisher COM dispatcher shutdown timed out. No thread or Publisher process was terminated.");
        }

        return exited;
    }

    /// <summary>
    /// Pairs a PID with its process start time in UTC ticks, so a later reuse of the same PID by
    /// another process can be told apart.
    /// </summary>
    private readonly record struct PublisherProcessIdentity(int ProcessId, long StartTimeUtcTicks);

    /// <summary>
    /// Win32 call that returns the ID of the thread that created the window and writes the owning
    /// process ID to its out parameter. A zero return means the call failed.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern uint GetWindowThreadProcessId(nint hWnd, out uint lpdwProcessId);

    /// <summary>
    /// Runs on the STA thread. It creates one Publisher application for all jobs, converts them in
    /// order, and calls Quit() in finally whenever creation got far enough to produce an instance.
    /// </summary>
    private void ConvertBatchOnSta(
        IReadOnlyList<PreparedConversionJob> jobs,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        if (!OperatingSystem.IsWindows())
        {
            throw new PlatformNotSupportedException("Microsoft Publisher COM automation requires Windows.");
        }

        object? publisher = null;

        try
        {
            // Looks up the COM class registered for the ProgID. A null result means it is not
            // registered on this machine.
            var type = Type.GetTypeFromProgID(MicrosoftPublisherRuntimeLocator.PublisherProgId);
            if (type is null)
            {
                throw new InvalidOperationException("Microsoft Publisher is not installed or is not registered for COM automation.");
            }

            logger.Info("Creating Microsoft Publisher COM automation instance.");
            publisher = Activator.CreateInstance(type)
                ?? throw new InvalidOperationException("Microsoft Publisher could not be started.");
            logger.Info("Microsoft Publisher COM instance created.");

            // Tried right after creation so the parent can clean up this instance even if the
            // first Open hangs. It records something only if an active window already exists, and
            // ConvertOne tries again after each Open.
            TryRecordWorkerPublisherIdentity(publisher);

            TrySetVisible(publisher, false);
            logger.Success("Microsoft Publisher automation started.");

            foreach (var job in jobs)
            {
                // Cancellation between files leaves the loop, and the finally block below still
                // calls Quit().
                cancellationToken.ThrowIfCancellationRequested();
                ConvertOne(publisher, job, progress, cancellationToken);
            }
        }
        finally
        {
            logger.Info("Microsoft Publisher conversion work ended; closing automation application.");
            try
            {
                if (publisher is not null)
                {
                    try
                    {
                        ((dynamic)publisher).Quit();
                        logger.Info("Microsoft Publisher Quit() returned.");
                    }
                    catch (Exception exception)
                    {
                        logger.Warning("Microsoft Publisher did not close cleanly: " + exception.Message);
                    }
                }
            }
            finally
            {
                publisher = null;
                logger.Info("Microsoft Publisher application RCW left to isolated worker process teardown.");
                logger.Info("Microsoft Publisher automation cleanup finished; returning callback to COM dispatcher.");
            }
        }
    }

    /// <summary>
    /// Converts one file on an already running Publisher instance. Every outcome except
    /// cancellation is reported through progress and swallowed, so one bad file does not stop the
    /// batch.
    /// </summary>
    private void ConvertOne(
        object publisher,
        PreparedConversionJob job,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        object? document = null;
        var fileName = Path.GetFileName(job.SourcePath);

        try
        {
            cancellationToken.ThrowIfCancellationRequested();
            logger.Info("Loading " + fileName);
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Converting, 15, "Loading " + fileName));

            document = OpenPublisherDocument(publisher, job.SourcePath);
            // Hides the window of the document just opened, and ignores any failure to do so.
            TrySetActiveWindowVisible(publisher, false);
            // A further chance to write the PID file now that an active window may exist. Once the
            // file exists, the call returns at once.
            TryRecordWorkerPublisherIdentity(publisher);

            cancellationToken.ThrowIfCancellationRequested();

            // GetDirectoryName gives null or an empty string for a bare file name or a root path,
            // and then no folder is created.
            var outputDirectory = Path.GetDirectoryName(job.OutputPath);
            if (!string.IsNullOrWhiteSpace(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            // Removing an older PDF first means the existence check after export proves that this
            // export wrote the file.
            if (File.Exists(job.OutputPath))
            {
                File.Delete(job.OutputPath);
            }

            logger.Info("Exporting " + Path.GetFileName(job.OutputPath) + " with Microsoft Publisher");
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Converting, 75, "Exporting " + Path.GetFileName(job.OutputPath)));

            // Publisher's exact PDF export enum.
            ((dynamic)document).ExportAsFixedFormat(
                Microsoft.Office.Interop.Publisher.PbFixedFormatType.pbFixedFormatTypePDF,
                job.OutputPath);

            // The export returning without an exception is not taken as success; the PDF must
            // actually exist.
            if (!File.Exists(job.OutputPath))
            {
                throw new IOException("Microsoft Publisher completed without creating the PDF file.");
            }

            logger.Success("Exported " + job.OutputPath);
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Completed, 100, "Exported " + Path.GetFileName(job.OutputPath)));
        }
        catch (OperationCanceledException)
        {
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Cancelled, 0, "Cancelled", "Cancelled by user."));
            throw;
        }
        catch (Exception exception)
        {
            // Any COM, I/O or binder error ends this file with status Failed at 0 percent, and the
            // exception is logged with its details.
            var friendly = ExceptionFormatter.ToFriendlyMessage(exception, null);
            logger.Error(fileName + ": " + friendly, exception);
            progress.Report(new PublisherFileProgress(job.FileId, job.SourcePath, job.OutputPath, Models.ConversionStatus.Failed, 0, "ERROR", friendly));
        }
        finally
        {
            logger.Info("Closing Microsoft Publisher document: " + fileName);
            try
            {
                // Also runs after a failed Open, where document is still null and CloseDocument
                // returns at once.
                CloseDocument(document);
            }
            finally
            {
                document = null;
                logger.Info("Microsoft Publisher document RCW left to isolated worker process teardown: " + fileName);
                logger.Info("Microsoft Publisher document cleanup finished: " + fileName);
            }
        }
    }

    /// <summary>
    /// Tries simpler Open calls step by step: first the path, true, false and the do-not-save
    /// option; then the same with an extra false; then the path alone. Which fallback runs depends
    /// on the exception type the first call throws.
    /// </summary>
    private static object OpenPublisherDocument(object publisher, string sourcePath)
    {
        try
        {
            return ((dynamic)publisher).Open(
                sourcePath,
                true,
                false,
                Microsoft.Office.Interop.Publisher.PbSaveOptions.pbDoNotSaveChanges);
        }
        catch (System.Reflection.TargetParameterCountException)
        {
            // Reached when the first call throws TargetParameterCountException. An exception from
            // this call goes straight to ConvertOne and is not retried.
            return ((dynamic)publisher).Open(
                sourcePath,
                true,
                false,
                Microsoft.Office.Interop.Publisher.PbSaveOptions.pbDoNotSaveChanges,
                false);
        }
        catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
        {
            // Reached when the late binder rejects the first call. Exceptions raised inside the
            // other catch block are not caught here.
            return ((dynamic)publisher).Open(sourcePath);
        }
    }

    private void CloseDocument(object? document)
    {
        if (document is null)
        {
            return;
        }

        try
        {
            ((dynamic)document).Close();
        }
        catch (Exception exception)
        {
            // This is best-effort; Microsoft Publisher may already have closed the file.
            logger.Warning("Microsoft Publisher document Close() failed: " + exception.Message);
        }
    }

    private static void TrySetVisible(object publisher, bool visible)
    {
        try
        {
            ((dynamic)publisher).Visible = visible;
        }
        catch
        {
            // Older Publisher versions may not expose every application property.
        }
    }

    /// <summary>
    /// Any failure is ignored, and the window reference is dropped in finally without releasing it
    /// explicitly.
    /// </summary>
    private void TrySetActiveWindowVisible(object publisher, bool visible)
    {
        object? activeWindow = null;
        try
        {
            activeWindow = ((dynamic)publisher).ActiveWindow;
            if (activeWindow is not null)
            {
                ((dynamic)activeWindow).Visible = visible;
            }
        }
        catch
        {
        }
        finally
        {
            activeWindow = null;
        }
    }

    /// <summary>
    /// Writes "pid|startTicks" at most once per worker. It returns at once outside the worker, when
    /// no path was given, or when the file already exists, so only the first successful call
    /// records an identity.
    /// </summary>
    private void TryRecordWorkerPublisherIdentity(object publisher)
    {
        if (!IsIsolatedWorkerProcess())
        {
            return;
        }

        var pidFile = Environment.GetEnvironmentVariable(WorkerPidFileEnvironmentVariable);
        if (string.IsNullOrWhiteSpace(pidFile) || File.Exists(pidFile))
        {
            return;
        }

        object? activeWindow = null;
        try
        {
            activeWindow = ((dynamic)publisher).ActiveWindow;
            if (activeWindow is null)
            {
                return;
            }

            // The window handle comes back from COM as a number, and converting it through Int64
            // builds a pointer-sized handle.
            var hWnd = new IntPtr(Convert.ToInt64(((dynamic)activeWindow).hWnd, CultureInfo.InvariantCulture));
            // Gets the process that owns Publisher's window, which is what the parent later
            // terminates, not the worker's own PID.
            if (hWnd == IntPtr.Zero || GetWindowThreadProcessId(hWnd, out var processId) == 0 || processId == 0)
            {
                return;
            }

            using var process = Process.GetProcessById((int)processId);
            // Records only an MSPUB process, the same name check the parent repeats before
            // terminating anything.
            if (!string.Equals(process.ProcessName, "MSPUB", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var directory = Path.GetDirectoryName(pidFile);
            if (!string.IsNullOrWhiteSpace(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Stores UTC ticks so the parent can compare against StartTime.ToUniversalTime()
            // regardless of time zone.
            var startTicks = process.StartTime.ToUniversalTime().Ticks;
            File.WriteAllText(pidFile, $"{process.Id}|{startTicks}");
            logger.Info($"Isolated worker owns Microsoft Publisher PID {process.Id}.");
        }
        catch (Exception exception)
        {
            // A failure here only means the parent will skip Publisher cleanup for this file, and
            // conversion carries on.
            logger.Warning("Could not record isolated Publisher process identity: " + exception.Message);
        }
        finally
        {
            activeWindow = null;
        }
    }
}
