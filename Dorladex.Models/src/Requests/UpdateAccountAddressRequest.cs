/*
 * Sets a new postal address for one account id, with UpdateAll as a plain bool that defaults to
 * false.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateAccountAddressRequest
    {
        public string AccountId { get; set; }
        public bool UpdateAll { get; set; }

        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
    }
}
