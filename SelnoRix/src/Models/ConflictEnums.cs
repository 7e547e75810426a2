/*
 * The configured conflict policy, and a single decision, which can also be Cancel.
 */
namespace SelnoRix.Models;

public enum ConflictBehavior
{
    Ask,
    Replace,
    Rename,
    Skip
}

public enum ConflictResolution
{
    Replace,
    Rename,
    Skip,
    Cancel
}
