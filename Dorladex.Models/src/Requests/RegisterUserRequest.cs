/*
 * Carries username, password, email address, social security number and device security code key,
 * with a flag to skip sending a verify code.
 */
namespace Dorladex.Models.Requests
{
    public class RegisterUserRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string EmailAddress { get; set; }
        public string SocialSecurityNumber { get; set; }
        public string DeviceSecurityCodeKey { get; set; }
        public bool DontSendVerifyCode { get; set; }
    }
}
