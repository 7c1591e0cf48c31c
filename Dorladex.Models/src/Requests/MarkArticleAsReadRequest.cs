/*
 * Holds only the id of the article to mark read.
 */
namespace Dorladex.Models.Requests
{
    public class MarkArticleAsReadRequest
    {
        public string ArticleId { get; set; }
    }
}
