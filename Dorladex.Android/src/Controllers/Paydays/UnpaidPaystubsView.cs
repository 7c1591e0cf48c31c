/*
 * Builds the unpaid-paystubs section for a parent page: a header row with a title and a View all
 * button, then a short table of paystubs that does not scroll. The whole section hides when
 * IsSectionVisible is false. OnInitialized stores the finished grid in View for the parent to
 * place.
 */
using System;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
	internal class UnpaidPaystubsView : DorladexView<UnpaidPaystubsViewModel>
	{
		protected override void OnInitialized ()
		{
			var content = new VerticalGrid () {
				IsVisibleBinding = new Binding (ViewModel, "IsSectionVisible")
			};
			
			AddHeader (content);
			AddTable (content);
			
			content.Add (MBGridSizing.Fixed, 25);

			View = content;
		}
		
		private void AddHeader (VerticalGrid content)
		{
			var model = ViewModel;
			var panel = new HorizontalGrid ();
			// The 13-unit fixed columns on both sides pad the title and the button. The star
			// column lets the title take whatever width the button leaves.
			panel.Add (MBGridSizing.Fixed, 13);
			panel.Add (MBGridSizing.Star, 1, new Label () {
				Font = Fonts.FontNormalBold,
				Text = Strings.PaydayUnpaidPaystubs,
				TextColor = Colors.DarkGrayText
			});
			panel.Add (MBGridSizing.Auto, MBGridAlignment.Center, new TextButton () {
				Command = model.ViewAllCommand,
				Font = Fonts.FontNormalBold,
				Text = Strings.CommandViewAllPaystubs
			});
			panel.Add (MBGridSizing.Fixed, 13);
			content.Add (MBGridSizing.Auto, panel);
			
			content.Add (MBGridSizing.Fixed, 10);
		}
		
		private void AddTable (VerticalGrid content)
		{			
			var model = ViewModel;
			var converterDate = new DateTimeToImageConverter ();
			// Scrolling is off and the table is not standalone, so it lays out inside its parent
			// rather than scrolling alone. Items reach it through LimitedDataSourceConverter with
			// parameter 3 instead of binding straight to the list.
			var controlView = new TableView<PaystubViewModel> () {
				Command = model.SelectCommand,
				IsScrollEnabled = false,
				IsStandalone = false,
				ItemsBinding = new Binding {
					Converter = new LimitedDataSourceConverter<PaystubViewModel> (),
					ConverterParameter = 3,
					Source = model,
					SourcePath = "Items"
				},
				RenderedCallback = (cell, paystub) => {
					cell.IsAdornerImageVisible = false;
					cell.IsAdornerTextVisible = true;
					cell.UpdateAdornerTextBinding (paystub, "Amount");
					cell.UpdateImageBinding (paystub, "Date", converterDate);
					cell.UpdateTextBinding (paystub, "Title");
					cell.UpdateDetailsTextBinding (paystub, "Details");
				}
			};
			content.Add (MBGridSizing.Auto, controlView);
		}
	}
}
