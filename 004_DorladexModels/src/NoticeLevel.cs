namespace Dorladex.Models
{
    public enum NoticeLevel
    {
        Normal,
        Success,
        Warning,
        Error,
        Critical,
        High,
        Low,
    }
}
