/*
 * Holds only the code string to verify.
 */
namespace Dorladex.Models.Requests
{
    public class VerifyCodeRequest
    {
        public string Code { get; set; }
    }
}
