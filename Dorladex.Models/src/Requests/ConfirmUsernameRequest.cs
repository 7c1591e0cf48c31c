namespace Dorladex.Models.Requests
{
    /// <summary>
    /// Intentionally excludes the username.
    /// </summary>
    public class ConfirmUsernameRequest
    {
        /// <summary>
        /// Only the reset code is sent, as the class summary says.
        /// </summary>
        public string ResetCode { get; set; }
    }
}
