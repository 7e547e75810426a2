/*
 * Runs a batch of Publisher-to-PDF conversions in two phases: first each file is checked and given
 * an output path, then every surviving job goes to the automation engine in one call. Counters for
 * completed, failed, skipped and cancelled files are held in locals that the nested report
 * functions and the engine's progress callback all read and update. Each change reaches the caller
 * as either a per-file update or a batch snapshot on the same progress sink. A set of finished
 * file ids keeps each file in exactly one total. One reserved-path set is shared with the path
 * resolver so that two sources never get the same PDF path.
 */
using System.Diagnostics;
using System.IO;
using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;
using SelnoRix.Utilities;

namespace SelnoRix.Services;

public sealed class ConversionService(
    IOutputPathResolver outputPathResolver,
    IPublisherAutomationEngine publisherAutomationEngine,
    IAppLogger logger) : IConversionService
{
    public async Task<ConversionSummary> ConvertAsync(
        IReadOnlyList<ConversionFileDescriptor> files,
        BatchConversionOptions options,
        IProgress<ConversionProgressUpdate>? progress,
        CancellationToken cancellationToken)
    {
        var stopwatch = Stopwatch.StartNew();
        int total = files.Count;
        int completed = 0;
        int failed = 0;
        int skipped = 0;
        int cancelled = 0;
        string currentFile = string.Empty;
        string currentOutput = string.Empty;
        int currentFileProgress = 0;
        // Case-insensitive, so two targets that differ only by letter case count as the same path.
        var reservedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        var preparedJobs = new List<PreparedConversionJob>();
        // Ids already counted in one of the four totals; the engine callback and the cancellation
        // handler both consult it so that no file is counted twice.
        var finishedFiles = new HashSet<Guid>();

        // Builds a snapshot from the captured counters. Each handled file counts as 100 and the
        // current file's progress is added before dividing by the total: with 4 files, 1 handled
        // and the current one at 50, the result is (100 + 50) / 4 = 37.5%.
        void ReportBatch(string statusText)
        {
            int handled = completed + failed + skipped + cancelled;
            int clampedCurrentFileProgress = Math.Clamp(currentFileProgress, 0, 100);
            double overallPercent = total <= 0
                ? 0
                : Math.Clamp(((handled * 100.0) + clampedCurrentFileProgress) / total, 0, 100);

            if (double.IsNaN(overallPercent) || double.IsInfinity(overallPercent))
            {
                overallPercent = 0;
            }

            // Extrapolates elapsed time linearly: at 25% after 30 s, the remaining time is 30 × 75
            // / 25 = 90 s. Below 0.1% no estimate is given, which avoids huge values and division
            // by zero.
            TimeSpan? estimatedRemaining = overallPercent > 0.1
                ? TimeSpan.FromSeconds(stopwatch.Elapsed.TotalSeconds * (100 - overallPercent) / overallPercent)
                : null;

            // Only handled files are counted here, so partial progress on the current file does
            // not raise the rate.
            double filesPerMinute = stopwatch.Elapsed.TotalMinutes > 0
                ? handled / stopwatch.Elapsed.TotalMinutes
                : 0;

            if (double.IsNaN(filesPerMinute) || double.IsInfinity(filesPerMinute))
            {
                filesPerMinute = 0;
            }

            progress?.Report(new ConversionProgressUpdate
            {
                Batch = new BatchProgressSnapshot(
                    total,
                    completed,
                    failed,
                    skipped,
                    cancelled,
                    Math.Max(0, total - handled),
                    overallPercent,
                    currentFile,
                    currentOutput,
                    stopwatch.Elapsed,
                    estimatedRemaining,
                    filesPerMinute,
                    statusText)
            });
        }

        // Sends an update that has FileId set and no Batch; batch snapshots travel in separate
        // updates on the same sink.
        void ReportFile(Guid id, ConversionStatus status, int fileProgress, string? outputPath = null, string? error = null, string? message = null)
        {
            progress?.Report(new ConversionProgressUpdate
            {
                FileId = id,
                Status = status,
                OutputPath = outputPath,
                FileProgress = fileProgress,
                ErrorMessage = error,
                Message = message
            });
        }

        logger.Info($"Preparing {total} Publisher file(s) for PDF conversion.");
        ReportBatch("Preparing files");

        foreach (var file in files)
        {
            // A cancel during preparation throws straight to the caller, and files not yet reached
            // get no Cancelled report.
            cancellationToken.ThrowIfCancellationRequested();

            currentFile = file.FileName;
            currentOutput = string.Empty;
            currentFileProgress = 0;

            if (!File.Exists(file.SourcePath))
            {
                // A missing source counts as failed, while a file rejected by the input policy
                // below counts as skipped.
                failed++;
                finishedFiles.Add(file.Id);
                string message = "Source file is missing.";
                logger.Error($"{file.FileName}: {message}");
                ReportFile(file.Id, ConversionStatus.Failed, 0, error: message, message: message);
                ReportBatch("Source file missing");
                continue;
            }

            if (!PublisherInputFilePolicy.TryValidate(file.SourcePath, out string? inputValidationMessage))
            {
                skipped++;
                finishedFiles.Add(file.Id);
                logger.Warning($"{file.FileName}: {inputValidationMessage}");
                ReportFile(file.Id, ConversionStatus.Skipped, 0, error: inputValidationMessage, message: inputValidationMessage);
                ReportBatch("Invalid or temporary Publisher file skipped");
                continue;
            }

            // Queued is reported before the path is known; a second Queued carrying the output
            // path follows once the path is resolved.
            ReportFile(file.Id, ConversionStatus.Queued, 0);

            try
            {
                ResolvedOutputPath resolution = await outputPathResolver.ResolveAsync(
                    file,
                    options,
                    reservedPaths,
                    cancellationToken).ConfigureAwait(false);

                // A result that says convert but has a blank path is also treated as a skip.
                if (!resolution.ShouldConvert || string.IsNullOrWhiteSpace(resolution.OutputPath))
                {
                    skipped++;
                    finishedFiles.Add(file.Id);
                    string reason = resolution.SkipReason ?? "Skipped.";
                    logger.Warning($"{file.FileName}: {reason}");
                    ReportFile(file.Id, ConversionStatus.Skipped, 0, error: reason, message: reason);
                    ReportBatch("Skipped");
                    continue;
                }

                currentOutput = resolution.OutputPath;
                ReportFile(file.Id, ConversionStatus.Queued, 0, resolution.OutputPath);
                preparedJobs.Add(new PreparedConversionJob(file.Id, file.SourcePath, resolution.OutputPath));
            }
            catch (OperationCanceledException)
            {
                // Cancellation, including a Cancel answer in the conflict prompt that the resolver
                // turns into this exception, stops the whole batch instead of failing one file.
                throw;
            }
            catch (Exception ex)
            {
                // Any other error fails only this file, and the loop moves on to the next one.
                failed++;
                finishedFiles.Add(file.Id);
                string message = ExceptionFormatter.ToFriendlyMessage(ex, "Output path could not be prepared.");
                logger.Error($"{file.FileName}: {message}", ex);
                ReportFile(file.Id, ConversionStatus.Failed, 0, error: message, message: message);
                ReportBatch("Output preparation failed");
            }
        }

        // When nothing survives preparation the engine is never started, and the elapsed time
        // covers preparation only.
        if (preparedJobs.Count == 0)
        {
            stopwatch.Stop();
            ReportBatch("No files to convert");
            return new ConversionSummary(total, completed, failed, skipped, cancelled, stopwatch.Elapsed);
        }


        logger.Info($"Prepared {preparedJobs.Count} valid Publisher conversion job(s). Temporary/lock and invalid files have been excluded.");
        foreach (PreparedConversionJob preparedJob in preparedJobs)
        {
            logger.Info($"Queued Publisher document: {Path.GetFileName(preparedJob.SourcePath)}");
        }

        logger.Info($"Preparing document converter ({options.ConversionEnginePreference})");
        ReportBatch("Preparing document converter");

        // InlineProgress calls this lambda directly on whatever thread the engine reports from, so
        // the counters and snapshots change in step with the engine.
        var innerProgress = new InlineProgress<PublisherFileProgress>(update =>
        {
            currentFile = Path.GetFileName(update.SourcePath);
            currentOutput = update.OutputPath;
            currentFileProgress = update.Progress;

            switch (update.Status)
            {
                case ConversionStatus.Converting:
                    ReportFile(update.FileId, ConversionStatus.Converting, update.Progress, update.OutputPath, message: update.Message);
                    ReportBatch(update.Message ?? "Converting");
                    break;
                case ConversionStatus.Completed:
                    // Add returns false for an id that is already finished, so a repeated
                    // Completed report re-sends the file update but does not raise the count
                    // again.
                    if (finishedFiles.Add(update.FileId))
                    {
                        completed++;
                    }
                    // Reset so that the finished file is not counted twice in the overall percent,
                    // once in handled × 100 and again as partial progress.
                    currentFileProgress = 0;
                    ReportFile(update.FileId, ConversionStatus.Completed, 100, update.OutputPath, message: update.Message);
                    ReportBatch("Converted");
                    break;
                case ConversionStatus.Failed:
                    if (finishedFiles.Add(update.FileId))
                    {
                        failed++;
                    }
                    currentFileProgress = 0;
                    ReportFile(update.FileId, ConversionStatus.Failed, update.Progress, update.OutputPath, update.ErrorMessage, update.Message);
                    ReportBatch("Error");
                    break;
                case ConversionStatus.Cancelled:
                    if (finishedFiles.Add(update.FileId))
                    {
                        cancelled++;
                    }
                    currentFileProgress = 0;
                    ReportFile(update.FileId, ConversionStatus.Cancelled, update.Progress, update.OutputPath, update.ErrorMessage, update.Message);
                    ReportBatch("Cancelled");
                    break;
            }
        });

        try
        {
            await publisherAutomationEngine.ConvertBatchAsync(
                preparedJobs,
                options,
                innerProgress,
                cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            // Every prepared job the engine has not finished is marked Cancelled at 0%, then the
            // exception is rethrown, so the caller gets no summary in this case.
            foreach (var job in preparedJobs.Where(job => !finishedFiles.Contains(job.FileId)))
            {
                cancelled++;
                finishedFiles.Add(job.FileId);
                ReportFile(job.FileId, ConversionStatus.Cancelled, 0, job.OutputPath, "Cancelled by user.", "Cancelled");
            }
            logger.Warning("Conversion cancelled by user.");
            ReportBatch("Cancelled");
            throw;
        }
        finally
        {
            // Stops the clock on success and on cancellation; any other engine exception
            // propagates to the caller after this runs.
            stopwatch.Stop();
        }

        logger.Info("Document conversion engine returned control to the batch service.");
        // Failures from the preparation phase also turn this into "Completed with errors".
        ReportBatch(failed == 0 ? "Completed" : "Completed with errors");
        logger.Info($"Batch finished. Completed: {completed}, Failed: {failed}, Skipped: {skipped}, Cancelled: {cancelled}.");
        return new ConversionSummary(total, completed, failed, skipped, cancelled, stopwatch.Elapsed);
    }

    /// <summary>
    /// Forwards each Report straight to the delegate, with no synchronization context captured.
    /// </summary>
    private sealed class InlineProgress<T>(Action<T> report) : IProgress<T>
    {
        private readonly Action<T> _report = report;

        public void Report(T value) => _report(value);
    }
}
