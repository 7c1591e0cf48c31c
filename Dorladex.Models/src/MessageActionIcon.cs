/*
 * Icons a message action can show, with None (0) meaning no icon.
 */
namespace Dorladex.Models
{
    public enum MessageActionIcon
    {
        None,
        Info,
        Star,
        Share,
        Attachment
    }
}
