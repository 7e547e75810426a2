/*
 * Severity of a log entry, one per IAppLogger write method.
 */
namespace SelnoRix.Models;

public enum LogLevel
{
    Info,
    Warning,
    Error,
    Success
}
