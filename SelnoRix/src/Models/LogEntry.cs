using System.Globalization;

namespace SelnoRix.Models;

/// <summary>
/// One log line; Exception is kept only for errors, whose details the log file adds below the line.
/// </summary>
public sealed record LogEntry(DateTime Timestamp, LogLevel Level, string Message, Exception? Exception = null)
{
    /// <summary>
    /// The form the window's log and the console show, for example
    /// "10:42:07 [Warning] Ignored C:\x.doc: Only .pub files are supported.".
    /// </summary>
    public override string ToString()
    {
        // The invariant culture keeps the colons, which some cultures replace in time formats.
        return $"{Timestamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture)} [{Level}] {Message}";
    }
}
