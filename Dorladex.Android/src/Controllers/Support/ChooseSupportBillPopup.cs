/*
 * Shows a picker popup of Bill items from ChooseSupportBillsViewModel, grouped into three sections
 * by bill state. Its empty state matches the balance picker: header image, EmptyDescription text
 * and a button that runs DoneCommand, shown only when IsEmpty and IsReady are both true. The
 * overlay is built around a custom GroupedTableView rather than its default list.
 */
using Dorladex.Controls;
using Dorladex.Controls.Popups;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controllers.Support
{
	class ChooseSupportBillPopup : DorladexPopup
	{
		public ChooseSupportBillPopup()
			: base(new ChooseSupportBillsViewModel())
		{
		}

		protected override void OnInitialized()
		{
			var viewModel = GetViewModel<ChooseSupportBillsViewModel>();

			var topGrid = new VerticalGrid();
			topGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new ImageView("Images/header_support_problem"));
			topGrid.Add(MBGridSizing.Fixed, 30.0f);
			topGrid.Add(MBGridSizing.Auto, new Label { Font = Fonts.FontNormal, TextAlignment = MBTextAlignment.Center, TextBinding = new Binding(viewModel, "EmptyDescription") });
			topGrid.Add(MBGridSizing.Auto, MBGridAlignment.Center, new TextButton { Command = viewModel.DoneCommand, Font = Fonts.FontNormalBold, Text = Strings.CommandExpectToSeeOne });

			var topView = new TableViewEmpty();
			topView.IsBoxed = false;
			topView.IsVisibleBinding = new MultiBinding(new Binding[]
				{
					new Binding(viewModel, "IsEmpty"),
					new Binding(viewModel, "IsReady"),
				}, new MultiBooleanAndToBooleanConverter());
			topView.AddControlView(topGrid);

			// The Sections array sets the order in which groups appear; SectionCallback must
			// return one of those same strings for each item.
			var pickerTable = new GroupedTableView<PickerItemViewModel<Bill>>
			{
				Sections = new[] { Strings.BillPickerEmptyBills, Strings.BillPickerUpcomingBills, Strings.BillPickerPreviousBills },
				SectionCallback = (item) =>
				{
					// The checks run in order, so a bill whose Status is NoData goes to the empty
					// section even if it is also dismissed, skipped or paid. Otherwise any of
					// Dismissed, Skipped or IsPaid() files it under previous bills, and everything
					// else counts as upcoming.
					var value = item.Value;
					if (value.Status == BillStatus.NoData)
					{
						return Strings.BillPickerEmptyBills;
					}
					else if (value.Dismissed || value.Skipped || value.IsPaid())
					{
						return Strings.BillPickerPreviousBills;
					}

					return Strings.BillPickerUpcomingBills;
				}
			};

			// Passing pickerTable to the constructor makes the overlay show its rows in these
			// sections.
			AddControlView(new SimplePickerPopupOverlay<Bill>(pickerTable)
			{
				CancelCommand = viewModel.CancelCommand,
				DoneCommand = viewModel.DoneCommand,
				EmptyView = topView,
				HeaderText = Strings.ChooseBill,
				ItemDetailsBinding = new Binding { SourcePath = "Details" },
				ItemTitleBinding = new Binding { SourcePath = "Title" },
				ItemsBinding = new Binding(viewModel, "Items"),
				SelectedItemBinding = new Binding(viewModel, "SelectedItem", BindingMode.TwoWay)
			});
		}
	}
}
