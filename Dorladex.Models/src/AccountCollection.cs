/*
 * Tells the base model collection to identify each account by its Id string.
 */
namespace Dorladex.Models
{
    public class AccountCollection : ModelCollection<Account>
    {
        public AccountCollection()
        {
        }

        protected override string GetId(Account item)
        {
            return item.Id;
        }
    }
}
