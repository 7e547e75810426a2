/*
 * Result of taking a snapshot of Publisher processes.
 */
namespace SelnoRix.PublisherEngine;

internal enum PublisherProcessSnapshotStatus
{
    Success,
    TimedOut,
    Busy,
    Unavailable
}
