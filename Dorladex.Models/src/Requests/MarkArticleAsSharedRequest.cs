/*
 * Holds only the id of the article to mark shared.
 */
namespace Dorladex.Models.Requests
{
    public class MarkArticleAsSharedRequest
    {
        public string ArticleId { get; set; }
    }
}
