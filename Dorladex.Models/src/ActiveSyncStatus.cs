/*
 * States of a sync; InProgress is the zero value and so the default.
 */
namespace Dorladex.Models
{
    public enum ActiveSyncStatus
    {
        InProgress,
        Completed,
        Removed,
        TimedOut,
    }
}
