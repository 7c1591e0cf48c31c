/*
 * Selects shards by year and month, both plain ints that default to 0.
 */
namespace Dorladex.Models.Requests
{
    public class GetShardsRequest
    {
        public int Year { get; set; }
        public int Month { get; set; }
    }
}
