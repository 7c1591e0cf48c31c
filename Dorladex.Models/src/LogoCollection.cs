/*
 * Hands logos to the base ModelCollection keyed by Id, through GetId.
 */
namespace Dorladex.Models
{
    public class LogoCollection : ModelCollection<Logo>
    {
        public LogoCollection()
        {
        }

        protected override string GetId(Logo item)
        {
            return item.Id;
        }
    }
}
