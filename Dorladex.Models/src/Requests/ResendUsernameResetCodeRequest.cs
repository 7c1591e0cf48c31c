namespace Dorladex.Models.Requests
{
    /// <summary>
    /// This request avoids including the username and username type.
    /// </summary>
    public class ResendUsernameResetCodeRequest
    {
        /// <summary>
        /// Only the mode is sent, as the class summary says.
        /// </summary>
        public ResendCodeMode Mode { get; set; }
    }
}
