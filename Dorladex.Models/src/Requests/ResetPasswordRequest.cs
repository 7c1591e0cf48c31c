/*
 * Holds only the username whose password is to be reset.
 */
namespace Dorladex.Models.Requests
{
    public class ResetPasswordRequest
    {
        public string Username { get; set; }
    }
}
