/*
 * Invite states, numbered 0 to 3 in declaration order, with None first.
 */
namespace Dorladex.Models
{
    public enum InviteStatus
    {
        None,
        Invited,
        Accepted,
        Viewed
    }
}
