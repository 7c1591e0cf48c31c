/*
 * Holds the phone number the download link is sent to.
 */
namespace Dorladex.Models.Requests
{
    public class SendDownloadLinkRequest
    {
        public string PhoneNumber { get; set; }
    }
}
