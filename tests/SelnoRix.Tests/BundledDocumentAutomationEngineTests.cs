using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;

namespace SelnoRix.Tests;

public sealed class BundledDocumentAutomationEngineTests
{
    [Fact]
    public async Task AFileThatIsNotAPublisherDocumentFailsAndTheBatchGoesOn()
    {
        using var temp = new TempFolder();
        File.WriteAllText(temp.Combine("broken.pub"), "This is not a Publisher document.");
        string good = temp.CopyDocument("spring-fair.pub", "good.pub");
        var broken = new PreparedConversionJob(Guid.NewGuid(), temp.Combine("broken.pub"), temp.Combine("out", "broken.pdf"));
        var converted = new PreparedConversionJob(Guid.NewGuid(), good, temp.Combine("out", "good.pdf"));
        var logger = new AppLogger(new TestPortablePaths(temp.Combine("data")));
        var progress = new RecordingProgress<PublisherFileProgress>();

        // The broken file comes first, so the good file's completion shows that one failure does
        // not stop the batch.
        await new BundledDocumentAutomationEngine(logger).ConvertBatchAsync([broken, converted], new BatchConversionOptions(), progress, CancellationToken.None);

        PublisherFileProgress failure = progress.Reports.Last(report => report.FileId == broken.FileId);
        Assert.Equal(ConversionStatus.Failed, failure.Status);
        Assert.False(string.IsNullOrWhiteSpace(failure.ErrorMessage));
        // A failed conversion leaves no PDF at its output path.
        Assert.False(File.Exists(broken.OutputPath));
        Assert.Equal(ConversionStatus.Completed, progress.Reports.Last(report => report.FileId == converted.FileId).Status);
        Assert.Contains("Spring Fair 2027", TestData.PdfText(converted.OutputPath));
        // The error entry starts with the failing file's name.
        Assert.Contains(logger.Entries, entry => entry.Level == LogLevel.Error && entry.Message.StartsWith("broken.pub: "));
    }
}
