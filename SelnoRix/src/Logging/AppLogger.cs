using SelnoRix.Models;
using SelnoRix.Settings;

namespace SelnoRix.Logging;

/// <summary>
/// Writes one log file per run in the logs folder and keeps the entries in memory for the window.
/// Every member may be called from any thread, since the engines log from worker threads.
/// </summary>
public sealed class AppLogger : IAppLogger
{
    private readonly object _sync = new();
    private readonly List<LogEntry> _entries = [];

    public AppLogger(IPortablePathService pathService)
    {
        try
        {
            Directory.CreateDirectory(pathService.LogsDirectory);
            string path = Path.Combine(pathService.LogsDirectory, $"SelnoRix_{DateTime.Now:yyyyMMdd_HHmmss}.log");
            File.AppendAllText(path, string.Empty);
            CurrentLogFilePath = path;
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or NotSupportedException)
        {
            // A read-only or missing logs folder must not stop the program; entries stay in memory.
            CurrentLogFilePath = null;
        }
    }

    public event EventHandler<LogEntry>? EntryWritten;

    public string? CurrentLogFilePath { get; }

    public IReadOnlyList<LogEntry> Entries
    {
        get
        {
            lock (_sync)
            {
                return _entries.ToArray();
            }
        }
    }

    public void Info(string message) => Write(LogLevel.Info, message, null);

    public void Success(string message) => Write(LogLevel.Success, message, null);

    public void Warning(string message) => Write(LogLevel.Warning, message, null);

    public void Error(string message, Exception? exception = null) => Write(LogLevel.Error, message, exception);

    public void ClearInMemory()
    {
        lock (_sync)
        {
            _entries.Clear();
        }
    }

    public void SaveCopy(string path)
    {
        lock (_sync)
        {
            if (CurrentLogFilePath is not null && File.Exists(CurrentLogFilePath))
            {
                File.Copy(CurrentLogFilePath, path, overwrite: true);
                return;
            }

            File.WriteAllLines(path, _entries.Select(entry => entry.ToString()));
        }
    }

    private void Write(LogLevel level, string message, Exception? exception)
    {
        var entry = new LogEntry(DateTime.Now, level, message, exception);
        lock (_sync)
        {
            _entries.Add(entry);
            if (CurrentLogFilePath is not null)
            {
                try
                {
                    string text = entry + Environment.NewLine;
                    if (exception is not null)
                    {
                        text += exception + Environment.NewLine;
                    }

                    File.AppendAllText(CurrentLogFilePath, text);
                }
                catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
                {
                    // The file is best effort: the entry is still kept and reported below.
                }
            }
        }

        // Raised outside the lock, so a handler that logs or waits on the UI thread cannot
        // deadlock another thread's logging.
        EntryWritten?.Invoke(this, entry);
    }
}
