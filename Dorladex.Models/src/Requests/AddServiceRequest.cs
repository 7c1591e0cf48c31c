namespace Dorladex.Models.Requests
{
    /// <summary>
    /// Adds a service by Id, with any proofs attached.
    /// </summary>
    public class AddServiceRequest
    {
        public string Id { get; set; }
        public string[] Proofs { get; set; }

        // Used for suggested payment tracking.
        public string SuggestionId { get; set; }
    }
}
