/*
 * Holds a free-text reason given when removing the user.
 */
namespace Dorladex.Models.Requests
{
    public class RemoveUserRequest
    {
        public string Reason { get; set; }
    }
}
