namespace Dorladex.Models
{
    public enum AccountStatus
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        Cancelled,
        Closed,
        Deleted,
        Expired,
        Expiring,
        Hidden,
        HiddenSyncAnomaly,
        Inactive,
        Invalid,
        Partial,
        Reauthenticate,
        Renamed,
        Unreviewed,
    }
}
