/*
 * Shows sub-service summaries as a non-scrolling table. Its nested source creates
 * ServiceSummaryTableViewCell instances, sizes each row from the item's bill, balance and payment
 * flags, and binds each cell to its item when the cell is rendered. The table gets that source
 * through CreateSource. OnRendered depends on the cells coming from the same source's CreateCell.
 */
using Dorladex.Data;
using Dorladex.ViewModels.Billers;

namespace Dorladex.Controls.Specialized
{
	internal class ServiceSummaryTableView : TableView<SummarySubServiceViewModel>
	{
		public ServiceSummaryTableView()
		{
			InitializeTheme();
		}

		protected override TableViewSource<SummarySubServiceViewModel> CreateSource()
		{
			return new ServiceSummaryTableViewSource(this);
		}

		private void InitializeTheme()
		{
			CellStyle = MBTableViewCellStyle.Palette;
			IsScrollEnabled = false;
			IsStandalone = false;
		}

		private class ServiceSummaryTableViewSource : TableViewSource<SummarySubServiceViewModel>
		{
			public ServiceSummaryTableViewSource(ServiceSummaryTableView table)
				: base(table)
			{
			}

			protected override TableViewCell CreateCell()
			{
				return new ServiceSummaryTableViewCell();
			}

			/// <summary>
			/// Starts from 95, or 80 for a first-run item. It then adds 60 for each of bill,
			/// balance and payment that is present, and 20 more when the pay-bill command is
			/// visible on an extra narrow device. Example: a first-run item with a bill and a
			/// balance gives 80 + 60 + 60 = 140. A regular item with all three sections and a
			/// visible pay-bill command on an extra narrow device gives 95 + 180 + 20 = 295.
			/// </summary>
			public override int GetViewHeight(int position)
			{
				int result = 95;
				SummarySubServiceViewModel item = GetItem(position);
				// The first-run value replaces the 95 rather than adding to it, so the additions
				// below start from 80.
				if (item.IsFirstRun)
				{
					result = 80;
				}
				if (item.HasBill)
				{
					result += 60;
				}
				if (item.HasBalance)
				{
					result += 60;
				}
				if (item.HasPayment)
				{
					result += 60;
				}
				// Only the combination adds height; a visible pay-bill command on a wider device
				// adds nothing.
				if (item.IsPayBillCommandVisible && Dorladex.DeviceInfo.IsExtraNarrow)
				{
					result += 20;
				}
				return result;
			}

			/// <summary>
			/// Applies the fixed cell look and binds title, details and logo on the base cell, then
			/// binds every summary field. base.OnRendered runs last, after all bindings are in
			/// place.
			/// </summary>
			protected override void OnRendered(TableViewCell cell, SummarySubServiceViewModel item)
			{
				cell.BorderStyle = MBTableViewCellBorderStyle.Full;
				cell.IsAdornerBarVisible = true;
				cell.IsAdornerImageVisible = false;
				cell.IsEnabled = false;
				cell.DetailsTextFont = Fonts.FontSmallBold;
				cell.TextFont = Fonts.FontMediumNarrowBold;
				cell.UpdateDetailsTextBinding(item, "Details");
				cell.UpdateImageBinding(item, "Logo", new LogoToImageConverter());
				cell.UpdateTextBinding(item, "Title");
				// The cast holds because CreateCell in this source returns a
				// ServiceSummaryTableViewCell.
				ServiceSummaryTableViewCell serviceSummaryTableViewCell = (ServiceSummaryTableViewCell)cell;
				// The commands and the first-run flag are copied once per render rather than
				// bound, so later changes to them on the item reach the cell only on the next
				// render.
				serviceSummaryTableViewCell.IsLinkBillers = item.IsFirstRun;
				serviceSummaryTableViewCell.AddNicknameCommand = item.AddNicknameCommand;
				serviceSummaryTableViewCell.PayBillCommand = item.PayBillCommand;
				serviceSummaryTableViewCell.UpdateHasBalanceBinding(item, "HasBalance");
				serviceSummaryTableViewCell.UpdateHasBillBinding(item, "HasBill");
				serviceSummaryTableViewCell.UpdateHasPaymentBinding(item, "HasPayment");
				serviceSummaryTableViewCell.UpdateBalanceDetailsBinding(item, "BalanceDetails");
				serviceSummaryTableViewCell.UpdateBalanceImageBinding(item, "BalanceType", new BalanceTypeToImageConverter());
				serviceSummaryTableViewCell.UpdateBalanceTextBinding(item, "BalanceText");
				serviceSummaryTableViewCell.UpdateBillDetailsBinding(item, "BillDetails");
				serviceSummaryTableViewCell.UpdateBillImageBinding(item, "BillDueDate", new DateTimeToImageConverter());
				serviceSummaryTableViewCell.UpdateBillTextBinding(item, "BillText");
				serviceSummaryTableViewCell.UpdatePaymentDetailsBinding(item, "PaymentDetails");
				serviceSummaryTableViewCell.UpdatePaymentImageBinding(item, "PaymentDate", new DateTimeToImageConverter());
				serviceSummaryTableViewCell.UpdatePaymentTextBinding(item, "PaymentText");
				serviceSummaryTableViewCell.UpdateIsPayBillVisibleBinding(item, "IsPayBillCommandVisible");
				serviceSummaryTableViewCell.UpdatePayBillTextBinding(item, "PayBillCommandText");
				serviceSummaryTableViewCell.UpdateIsAddNicknameVisibleBinding(item, "IsAddNicknameCommandVisible");
				base.OnRendered(cell, item);
			}
		}
	}
}
