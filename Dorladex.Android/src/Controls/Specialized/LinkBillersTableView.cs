/*
 * Shows billers for linking in a grouped table, building an MBDynamicTableView base and handing
 * row creation and binding to a LinkBillersTableViewSource.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Dorladex.ViewModels.Start;

namespace Dorladex.Controls.Specialized
{
    internal class LinkBillersTableView : DynamicTableView<LinkBillersBillerViewModel>
    {
        public LinkBillersTableView(): base(new MBDynamicTableView()) {}

        protected override TableViewSource<LinkBillersBillerViewModel> CreateSource()
        {
            return new LinkBillersTableViewSource(this);
        }
    }
}
