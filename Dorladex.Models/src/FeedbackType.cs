/*
 * Names feedback kinds; None, first and implicit, is 0 and the default.
 */
namespace Dorladex.Models
{
    public enum FeedbackType
    {
        None,
        Suggestion,
        Problem,
        MissingService,
        Other,
        Reply,
        AccountSyncHelp,
    }
}
