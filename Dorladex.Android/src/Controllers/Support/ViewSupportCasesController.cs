/*
 * Lists the support cases in the view model's Items as a table. Each row shows a title, up to two
 * wrapped detail lines and a status icon tinted by whether the case is unread. Tapping a row runs
 * SelectCommand.
 */
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Support;

namespace Dorladex.Controllers.Support
{
	[global::Android.App.Activity(Name = "com.dorladex.android.support.ViewSupportCasesActivity", ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait)]
	class ViewSupportCasesController : DorladexController
	{
		public ViewSupportCasesController()
			: base(new ViewSupportCasesViewModel())
		{
		}

		protected override void OnInitialized()
		{
			ViewSupportCasesViewModel viewModel = GetViewModel<ViewSupportCasesViewModel>();

			Title = Strings.SupportCasesTitle;

			// The three image paths are passed in the order the converter's constructor takes
			// them. Both converters are built once and shared by all rows.
			var converterImage = new SupportCaseMessageStatusToImageConverter(
				"Images/cell_icon_message",
				"Images/support_sent",
				"Images/cell_icon_message_read");
			var converterUnread = new BooleanToColorConverter(
				Controls.Colors.Theme,
				Controls.Colors.TableViewCellImage);
			
			// RenderedCallback binds each rendered cell to its own case item, so the cell's image,
			// colour and texts follow that item's properties.
			var table = new Controls.TableView<ViewSupportCaseViewModel>
			{
				Command = viewModel.SelectCommand,
				RenderedCallback = (cell, supportCase) =>
				{
					cell.DetailsMaxLines = 2;
					cell.DetailsTextFlow = Controls.MBTextFlow.WordWrap;
					cell.UpdateImageBinding(supportCase, "MessageStatus", converterImage);
					cell.UpdateImageColorBinding(supportCase, "Unread", converterUnread);
					cell.UpdateDetailsTextBinding(supportCase, "Details");
					cell.UpdateTextBinding(supportCase, "Title");
                },
				RowHeight = 75,
			};
			AddControlView(table);
            
			table.ItemsBinding = new Binding(viewModel, "Items");
		}
	}
}
