/*
 * Carries username, reset code, old and new passwords, and a device security code key.
 */
namespace Dorladex.Models.Requests
{
    public class UpdatePasswordRequest
    {
        public string Username { get; set; }
        public string ResetCode { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
    }
}
