/*
 * Shows the full list of unpaid paystubs as a screen of its own. The table stays hidden until the
 * view model reports IsReady. Its items come from the model's Items, bound after the table has
 * been added to the controller.
 */
using Android.App;
using Android.Content.PM;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Paydays;

namespace Dorladex.Controllers.Paydays
{
	[Activity (Name = "com.dorladex.android.paydays.UnpaidPaystubsActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class UnpaidPaystubsController : DorladexController
	{
		public UnpaidPaystubsController ()
			: base (new UnpaidPaystubsViewModel ())
		{
		}
		
		protected override void OnInitialized ()
		{
			var model = GetViewModel<UnpaidPaystubsViewModel> ();
			Title = Strings.PaydayUnpaidPaystubs;
			
			var converterDate = new DateTimeToImageConverter ();
			var controlView = new TableView<PaystubViewModel> () {
				Command = model.SelectCommand,
				IsVisibleBinding = new Binding (model, "IsReady"),
				RenderedCallback = (cell, paystub) => {
					cell.IsAdornerImageVisible = false;
					cell.IsAdornerTextVisible = true;
					cell.UpdateAdornerTextBinding (paystub, "Amount");
					cell.UpdateImageBinding (paystub, "Date", converterDate);
					cell.UpdateTextBinding (paystub, "Title");
					cell.UpdateDetailsTextBinding (paystub, "Details");
				}
			};
			AddControlView (controlView);
			
			controlView.ItemsBinding = new Binding (model, "Items");
		}
	}
}
