namespace Dorladex.Models
{
    public class ContactCollection : ModelCollection<Contact>
    {
        public ContactCollection()
        {
        }

        /// <summary>
        /// A contact has no id of its own; its type and value are what make it one.
        /// </summary>
        protected override string GetId(Contact item)
        {
            return item.Type + " " + item.Value;
        }
    }
}
