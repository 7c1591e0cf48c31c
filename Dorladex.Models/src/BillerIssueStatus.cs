namespace Dorladex.Models
{
    public enum BillerIssueStatus
    {
        /// <summary>
        /// Zero, so a value the server did not send reads as none.
        /// </summary>
        None,
        Active,
        Open,
    }
}
