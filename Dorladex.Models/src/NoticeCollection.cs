/*
 * Keys notices by Id; because Notice is comparable, the base collection keeps them in Notice's
 * CompareTo order.
 */
namespace Dorladex.Models
{
    public class NoticeCollection : ModelCollection<Notice>
    {
        public NoticeCollection()
        {
        }

        protected override string GetId(Notice item)
        {
            return item.Id;
        }
    }
}
