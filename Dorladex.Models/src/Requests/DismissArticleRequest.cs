/*
 * Holds only the id of the article to dismiss.
 */
namespace Dorladex.Models.Requests
{
    public class DismissArticleRequest
    {
        public string ArticleId { get; set; }
    }
}
