/*
 * Holds a new nickname and an array of proof strings for a service.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateServiceRequest
    {
        public string Nickname { get; set; }

        public string[] Proofs { get; set; }
    }
}
