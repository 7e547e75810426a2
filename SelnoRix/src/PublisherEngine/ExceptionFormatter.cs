using System.Reflection;

namespace SelnoRix.PublisherEngine;

public static class ExceptionFormatter
{
    /// <summary>
    /// The text a user sees for a failure. Wrappers from tasks and late-bound COM calls are
    /// unwrapped, because their own message says nothing about the cause; a blank message gives
    /// the fallback, or a general sentence when there is none.
    /// </summary>
    public static string ToFriendlyMessage(Exception exception, string? fallback)
    {
        while (exception is AggregateException or TargetInvocationException && exception.InnerException is { } inner)
        {
            exception = inner;
        }

        if (!string.IsNullOrWhiteSpace(exception.Message))
        {
            return exception.Message;
        }

        return fallback ?? "An unexpected error occurred. See the log for details.";
    }
}
