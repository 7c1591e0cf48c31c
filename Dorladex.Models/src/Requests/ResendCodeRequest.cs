/*
 * Picks the ResendCodeMode used to resend a code.
 */
namespace Dorladex.Models.Requests
{
    public class ResendCodeRequest
    {
        public ResendCodeMode Mode { get; set; }
    }
}
