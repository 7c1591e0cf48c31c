/*
 * Holds the invitee's name, phone and email, the sender's display name, and the InviteType.
 */
namespace Dorladex.Models.Requests
{
    public class AddInviteRequest
    {
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public string FromName { get; set; }
        public InviteType Type { get; set; }
    }
}
