namespace Dorladex.Models
{
    public enum NoticeIcon
    {
        None,
        Info,
        Calendar,
        Star,
        Completed,
        Dismissed,
        Message,
        News,
        Phone,
        Scheduled,
        Facebook,
        Twitter,
        Logo,
        Account,
        Email,
    }
}
