/*
 * Holds a new nickname for the sub-service located by the two ids below.
 */
namespace Dorladex.Models.Requests
{
    public class UpdateSubServiceNicknameRequest
    {
        public string Nickname { get; set; }
        /// <summary>
        /// Actually parent's ID.
        /// </summary>
        public string ServiceId { get; set; }
        public string SubServiceId { get; set; }
    }
}
