/*
 * Hands documents to the base ModelCollection keyed by their Id, through the GetId override.
 */
namespace Dorladex.Models
{
    public class DocumentCollection : ModelCollection<Document>
    {
        public DocumentCollection()
        {
        }

        protected override string GetId(Document item)
        {
            return item.Id;
        }
    }
}
