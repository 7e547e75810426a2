/*
 * Logger with one write method per level, an in-memory entry list and an entry event that the
 * command-line runner uses to echo each entry.
 */
using SelnoRix.Models;

namespace SelnoRix.Logging;

public interface IAppLogger
{
    event EventHandler<LogEntry>? EntryWritten;

    string? CurrentLogFilePath { get; }

    IReadOnlyList<LogEntry> Entries { get; }

    void Info(string message);

    void Success(string message);

    void Warning(string message);

    void Error(string message, Exception? exception = null);

    void ClearInMemory();

    void SaveCopy(string path);
}
