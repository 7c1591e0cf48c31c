/*
 * Gives a zip code and optional latitude and longitude, both nullable doubles.
 */
namespace Dorladex.Models.Requests
{
    public class GetLocationRequest
    {
        public string ZipCode { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }
}
