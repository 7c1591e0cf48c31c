/*
 * Lists PayBillAccountViewModel items in two grouped sections, free first and paid second, chosen
 * by each item's HasFees, and sizes their rows and headers. The table exposes a bindable
 * BillerDisplayName. Each rendered section header is given a new Binding to that property, so
 * headers follow the table's value.
 */
using System;
using System.Linq;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Services.Bills;


namespace Dorladex.Controls.Specialized
{
	internal sealed class PayBillAccountTableView : TableView<PayBillAccountViewModel>
	{
		public string BillerDisplayName
		{
			get
			{
				return this.billerDisplayName;
			}
			set
			{
				if (this.billerDisplayName != value)
				{
					this.billerDisplayName = value;
					this.OnPropertyChanged("BillerDisplayName");
				}
			}
		}

		public Binding BillerDisplayNameBinding
		{
			get
			{
				return this.billerDisplayNameBinding;
			}
			set
			{
				// Replacing the binding disposes the old one. A new binding is pointed at
				// BillerDisplayName, and UpdateTarget copies in the current value at once. Setting
				// null, as OnDisposed does, only disposes.
				if (this.billerDisplayNameBinding != value)
				{
					if (this.billerDisplayNameBinding != null)
					{
						this.billerDisplayNameBinding.Dispose();
					}
					this.billerDisplayNameBinding = value;
					if (this.billerDisplayNameBinding != null)
					{
						this.billerDisplayNameBinding.Target = this;
						this.billerDisplayNameBinding.TargetPath = "BillerDisplayName";
						this.billerDisplayNameBinding.UpdateTarget();
					}
					this.OnPropertyChanged("BillerDisplayNameBinding");
				}
			}
		}

		protected override TableViewSource<PayBillAccountViewModel> CreateSource()
		{
			return new PayBillAccountTableView.PayBillAccountTableViewSource(this);
		}

		protected override void OnDisposed()
		{
			// Cleared through the setter so the binding is disposed.
			this.BillerDisplayNameBinding = null;
			base.OnDisposed();
		}

		private string billerDisplayName;

		private Binding billerDisplayNameBinding;

		private class PayBillAccountTableViewSource : TableViewGroupedSource<PayBillAccountViewModel>
		{
			public PayBillAccountTableViewSource(PayBillAccountTableView table) : base(table)
			{
			}

			public PayBillAccountTableView Table
			{
				get
				{
					return (PayBillAccountTableView)base.Table;
				}
			}

			protected override bool IsGrouped
			{
				get
				{
					return true;
				}
			}

			public override int GetMaximumViewHeight()
			{
				return 90;
			}

			/// <summary>
			/// Height is 65 plus 15 for each line break in DetailsPicker; two breaks give 95, and a
			/// null DetailsPicker gives 65.
			/// </summary>
			public override int GetViewHeight(int position)
			{
				PayBillAccountViewModel item = this.GetItem(position);
				int height = 65;
				string text = item.DetailsPicker;
				if (text != null)
				{
					int lineBreaks = text.Count('\n');
					height += lineBreaks * 15;
				}
				return height;
			}

			protected override TableViewSectionHeader CreateHeader()
			{
				return new PayBillAccountTableViewSectionHeader();
			}

			protected override bool GetIsHeaderViewVisible(TableViewGroupedSource<PayBillAccountViewModel>.TableViewSourceGroup group)
			{
				return base.GetIsHeaderViewVisible(group);
			}

			protected override int GetHeaderViewHeight(TableViewGroupedSource<PayBillAccountViewModel>.TableViewSourceGroup group)
			{
				// An empty free section gets a 125-high header; every other header is 35.
				if (group.Items.Length == 0 && group.Text == Strings.PaymentOptionFree)
				{
					return 125;
				}
				return 35;
			}

			protected override string GetSectionKey(PayBillAccountViewModel item)
			{
				// Items with fees go under the paid section, all others under the free one.
				if (item.HasFees)
				{
					return Strings.PaymentOptionPaid;
				}
				return Strings.PaymentOptionFree;
			}

			protected override string[] GetSectionKeys()
			{
				// Sets the section order: free, then paid.
				return PayBillAccountTableViewSource.Sections;
			}

			protected override void OnHeaderRendered(TableViewSectionHeader header, TableViewGroupedSource<PayBillAccountViewModel>.TableViewSourceGroup group)
			{
				((PayBillAccountTableViewSectionHeader)header).BillerDisplayNameBinding = new Binding(this.Table, "BillerDisplayName");
				base.OnHeaderRendered(header, group);
			}

			private static readonly string[] Sections = new string[]
			{
				Strings.PaymentOptionFree,
				Strings.PaymentOptionPaid
			};
		}
	}
}
