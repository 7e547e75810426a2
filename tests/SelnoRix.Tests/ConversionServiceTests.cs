using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;
using SelnoRix.Services;

namespace SelnoRix.Tests;

public sealed class ConversionServiceTests
{
    [Fact]
    public async Task MissingSourceFailsAndLockEmptyAndForeignFilesAreSkippedWithoutStartingTheEngine()
    {
        using var temp = new TempFolder();
        File.WriteAllText(temp.Combine("~$locked.pub"), "lock");
        File.WriteAllText(temp.Combine("empty.pub"), string.Empty);
        File.WriteAllText(temp.Combine("notes.txt"), "text");
        var engine = new ScriptedEngine((_, _) => { });

        // None of these four reaches the engine: the missing file fails, and the lock file, the
        // empty file and the non-.pub file are skipped.
        ConversionSummary summary = await CreateService(temp, engine).ConvertAsync(
            [Descriptor(temp.Combine("missing.pub")), Descriptor(temp.Combine("~$locked.pub")), Descriptor(temp.Combine("empty.pub")), Descriptor(temp.Combine("notes.txt"))],
            Options(temp),
            null,
            CancellationToken.None);

        Assert.Equal((4, 0, 1, 3, 0), (summary.TotalFiles, summary.CompletedFiles, summary.FailedFiles, summary.SkippedFiles, summary.CancelledFiles));
        // With no file left to convert, the engine is never started.
        Assert.Equal(0, engine.Calls);
    }

    [Fact]
    public async Task EngineReportsAreCountedOncePerFile()
    {
        using var temp = new TempFolder();
        var files = new[] { Descriptor(temp.CopyDocument("newsletter.pub", "a.pub")), Descriptor(temp.CopyDocument("newsletter.pub", "b.pub")) };
        var engine = new ScriptedEngine((jobs, progress) =>
        {
            // The first job reports Completed twice; the summary must still count it once.
            progress.Report(Report(jobs[0], ConversionStatus.Completed));
            progress.Report(Report(jobs[0], ConversionStatus.Completed));
            progress.Report(Report(jobs[1], ConversionStatus.Failed));
        });

        ConversionSummary summary = await CreateService(temp, engine).ConvertAsync(files, Options(temp), null, CancellationToken.None);

        Assert.Equal((1, 1), (summary.CompletedFiles, summary.FailedFiles));
        Assert.True(summary.HasFailures);
    }

    [Fact]
    public async Task CancellationMarksTheUnfinishedJobsCancelledAndIsRethrown()
    {
        using var temp = new TempFolder();
        var files = new[] { Descriptor(temp.CopyDocument("newsletter.pub", "a.pub")), Descriptor(temp.CopyDocument("newsletter.pub", "b.pub")) };
        var engine = new ScriptedEngine((jobs, progress) =>
        {
            progress.Report(Report(jobs[0], ConversionStatus.Completed));
            // Cancellation arrives after only the first job has finished, as it would midway
            // through a batch.
            throw new OperationCanceledException();
        });
        var progress = new RecordingProgress<ConversionProgressUpdate>();

        // The service reports its final state and then rethrows, so the caller still sees the
        // cancellation.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => CreateService(temp, engine).ConvertAsync(files, Options(temp), progress, CancellationToken.None));

        Assert.Equal(ConversionStatus.Completed, progress.Reports.Last(update => update.FileId == files[0].Id).Status);
        // The job the engine never reported on is marked Cancelled by the service.
        Assert.Equal(ConversionStatus.Cancelled, progress.Reports.Last(update => update.FileId == files[1].Id).Status);
        // The last update's batch totals are one completed, one cancelled and none remaining.
        Assert.Equal((1, 1, 0), (progress.Reports.Last().Batch!.CompletedFiles, progress.Reports.Last().Batch!.CancelledFiles, progress.Reports.Last().Batch!.RemainingFiles));
    }

    private static ConversionService CreateService(TempFolder temp, IPublisherAutomationEngine engine)
    {
        var logger = new AppLogger(new TestPortablePaths(temp.Combine("data")));
        // A Rename answer means no conflict prompt can stop these tests.
        return new ConversionService(new OutputPathResolver(new FixedConflictAnswer(ConflictResolution.Rename)), engine, logger);
    }

    private static BatchConversionOptions Options(TempFolder temp) => new() { OutputMode = OutputMode.CustomFolder, CustomOutputFolder = temp.Combine("out") };

    private static ConversionFileDescriptor Descriptor(string path) => new(Guid.NewGuid(), path, Path.GetDirectoryName(path)!);

    private static PublisherFileProgress Report(PreparedConversionJob job, ConversionStatus status) => new(job.FileId, job.SourcePath, job.OutputPath, status, 100);

    /// <summary>
    /// An engine whose reports are scripted by the test, standing in for the real engines' rules.
    /// </summary>
    private sealed class ScriptedEngine(Action<IReadOnlyList<PreparedConversionJob>, IProgress<PublisherFileProgress>> script) : IPublisherAutomationEngine
    {
        public int Calls { get; private set; }

        public Task ConvertBatchAsync(IReadOnlyList<PreparedConversionJob> jobs, BatchConversionOptions options, IProgress<PublisherFileProgress> progress, CancellationToken cancellationToken)
        {
            // Calls counts batch starts, not jobs.
            Calls++;
            // An exception from the script leaves ConvertBatchAsync directly, not through the
            // returned task.
            script(jobs, progress);
            return Task.CompletedTask;
        }
    }
}
