/*
 * Lists the ids of the records to fetch, as a string array.
 */
namespace Dorladex.Models.Requests
{
    public class GetRecordsRequest
    {
        public string[] RecordIds { get; set; }
    }
}
