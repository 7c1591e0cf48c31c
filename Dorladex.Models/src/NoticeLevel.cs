namespace Dorladex.Models
{
    public enum NoticeLevel
    {
        Normal,
        Success,
        Warning,
        Error,
        // The notice manager's names: its low notices are plain, high ones warn, critical ones are errors.
        Critical = Error,
        High = Warning,
        Low = Normal,
    }
}
