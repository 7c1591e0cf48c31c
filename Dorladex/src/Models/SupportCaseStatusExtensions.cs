namespace Dorladex.Models
{
    internal static class SupportCaseStatusExtensions
    {
        /// <summary>
        /// The statuses that the support screens show as resolved or as won't fix. Any other
        /// value, including one added to SupportCaseStatus later, counts as still open.
        /// </summary>
        public static bool IsClosed(this SupportCaseStatus status)
        {
            switch (status)
            {
                case SupportCaseStatus.Closed:
                case SupportCaseStatus.Resolved:
                case SupportCaseStatus.WontFix:
                case SupportCaseStatus.GotDataResolved:
                case SupportCaseStatus.NonResponsive:
                    return true;
                default:
                    return false;
            }
        }
    }
}
