/*
 * The states a single file can be in during a batch conversion.
 */
namespace SelnoRix.Models;

public enum ConversionStatus
{
    Pending,
    Queued,
    Converting,
    Completed,
    Skipped,
    Failed,
    Cancelled
}
