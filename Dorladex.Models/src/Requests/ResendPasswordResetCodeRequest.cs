/*
 * Names the username and ResendCodeMode for resending a password reset code.
 */
namespace Dorladex.Models.Requests
{
    public class ResendPasswordResetCodeRequest
    {
        public string Username { get; set; }
        public ResendCodeMode Mode { get; set; }
    }
}
