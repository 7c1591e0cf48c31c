using System.Linq;

namespace Dorladex.Models
{
    public class BillerIssueCollection : ModelCollection<BillerIssue>
    {
        public BillerIssueCollection()
        {
        }

        protected override string GetId(BillerIssue item)
        {
            return item.Id;
        }

        /// <summary>
        /// A record has one issue the service reports on at a time; the first found is returned.
        /// </summary>
        public BillerIssue GetByRecordId(string recordId)
        {
            return this.FirstOrDefault(i => i.RecordId == recordId);
        }

        public BillerIssue GetOpenByRecordId(string recordId)
        {
            return this.FirstOrDefault(i => i.RecordId == recordId && i.Status == BillerIssueStatus.Open);
        }
    }
}
