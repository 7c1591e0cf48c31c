/*
 * Holds only the new username; the current one is not sent.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateUsernameRequest
    {
        public string NewUsername { get; set; }
    }
}
