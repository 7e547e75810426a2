using SelnoRix.Logging;
using SelnoRix.Models;

namespace SelnoRix.Tests;

public sealed class AppLoggerTests
{
    [Fact]
    public void EntriesGoToTheRunsLogFileWithErrorDetailsAndSaveCopyCopiesIt()
    {
        using var temp = new TempFolder();
        var logger = new AppLogger(new TestPortablePaths(temp.Path));
        var raised = new List<LogEntry>();
        logger.EntryWritten += (_, entry) => raised.Add(entry);

        logger.Warning("Ignored x.doc: Only .pub files are supported.");
        logger.Error("Export failed.", new InvalidOperationException("disk full"));
        // Clearing the in-memory entries first shows that SaveCopy copies the run's log file: the
        // copy still holds both entries while Entries is empty.
        logger.ClearInMemory();
        logger.SaveCopy(temp.Combine("copy.log"));

        Assert.Equal(temp.Combine("Logs"), Path.GetDirectoryName(logger.CurrentLogFilePath));
        Assert.Matches(@"^SelnoRix_\d{8}_\d{6}\.log$", Path.GetFileName(logger.CurrentLogFilePath));
        Assert.Equal([LogLevel.Warning, LogLevel.Error], raised.Select(entry => entry.Level));
        Assert.Empty(logger.Entries);
        string[] lines = File.ReadAllLines(temp.Combine("copy.log"));
        Assert.Matches(@"^\d\d:\d\d:\d\d \[Warning\] Ignored x\.doc: Only \.pub files are supported\.$", lines[0]);
        Assert.EndsWith("[Error] Export failed.", lines[1]);
        // The exception is written on the line after its entry, starting with its type name and
        // message.
        Assert.StartsWith("System.InvalidOperationException: disk full", lines[2]);
    }

    [Fact]
    public void WithoutALogFileLoggingGoesOnInMemoryAndSaveCopyWritesTheEntries()
    {
        using var temp = new TempFolder();
        // A file where the logs folder should be makes the log file impossible to create.
        File.WriteAllText(temp.Combine("Logs"), "in the way");
        var logger = new AppLogger(new TestPortablePaths(temp.Path));

        logger.Success("Exported a.pdf");
        logger.SaveCopy(temp.Combine("copy.log"));

        // With no log file, SaveCopy can only have written the entry kept in memory.
        Assert.Null(logger.CurrentLogFilePath);
        Assert.Single(logger.Entries);
        Assert.EndsWith("[Success] Exported a.pdf", Assert.Single(File.ReadAllLines(temp.Combine("copy.log"))));
    }
}
