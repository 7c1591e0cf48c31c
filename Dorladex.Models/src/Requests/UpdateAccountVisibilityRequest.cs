/*
 * Sets whether the account with this id is hidden.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateAccountVisibilityRequest
    {
        public string AccountId { get; set; }
        public bool Hidden { get; set; }
    }
}
