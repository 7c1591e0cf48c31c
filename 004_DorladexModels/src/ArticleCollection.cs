namespace Dorladex.Models
{
    public class ArticleCollection : ModelCollection<Article>
    {
        public ArticleCollection()
        {
        }

        protected override string GetId(Article item)
        {
            return item.Id;
        }
    }
}
