/*
 * Runs the payday detail screen: a gear button opens an action sheet of payday commands, and the
 * scrollable body holds a summary plus the unpaid and paid paystub sections. The body sections are
 * built once, and only after the view model reports IsReady. OnInitialized tries to build them at
 * once, and the PropertyChanged handler tries again when readiness changes. The contentInitialized
 * flag stops them from being added twice, and OnDisposed detaches the handler and resets that
 * state.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Dorladex.ViewModels;
using Dorladex.ViewModels.Paydays;
using Dorladex.Models;
using Dorladex.Controls;
using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controllers.Paydays
{
	[Activity (Name = "com.dorladex.android.paydays.PaydayActivity", ScreenOrientation = ScreenOrientation.Portrait)]
	internal class PaydayController : DorladexController
	{
		private RootGrid content;
		/// <summary>
		/// Set once the sections exist, so later readiness notifications do not add them again.
		/// </summary>
		private bool contentInitialized;
		
		public PaydayController ()
			: base (new PaydayViewModel ())
		{
		}
		
		protected override void OnInitialized ()
		{
			Title = Strings.PaydayTitle;

			var model = GetViewModel<PaydayViewModel> ();
			model.PropertyChanged += OnViewModelPropertyChanged;
			
			var actionCommand = new Command (() => {
				// The gear button is also bound to CanSubmit, but the command checks again and
				// does nothing until the data is ready.
				if (!model.CanSubmit) {
					// Data is not ready yet.
					return;
				}
				
				var items = new List<ActionSheetTextItem> ();
				items.Add (new ActionSheetTextItem () {
					Command = model.RefreshCommand,
					Image = new MBImage ("Images/action_item_refresh"),
					Text = Strings.CommandRefreshPayday
				});
				items.Add (new ActionSheetTextItem () {
					Command = model.UpdateCommand,
					Image = new MBImage ("Images/action_item_edit"),
					Text = Strings.CommandUpdatePayday
				});
				// Archive appears only when the model allows it. Refresh, update, report and
				// delete always appear, with delete marked destructive.
				if (model.IsArchiveCommandVisible) {
					items.Add (new ActionSheetTextItem () {
						Command = model.ArchiveCommand,
						Image = new MBImage ("Images/action_item_archive"),
						Text = Strings.CommandArchivePayday
					});
				}
				items.Add (new ActionSheetTextItem () {
					Command = model.ReportCommand,
					Image = new MBImage ("Images/action_item_problem"),
					Text = Strings.CommandReportAProblem
				});
				items.Add (new ActionSheetTextItem () {
					Command = model.DeleteCommand,
					Image = new MBImage ("Images/action_item_delete"),
					IsDestructive = true,
					Text = Strings.CommandDeletePayday
				});
				// The image and title are set on the shared ActionSheet before Show, so this sheet
				// opens with the gear heading.
				ActionSheet.Image = new MBImage ("Images/action_title_gear");
				ActionSheet.Title = Strings.ActionSheetOptions;
				ActionSheet.Show (items.ToArray ());
			});
			
			AddRightBarButton (new NavigationBarImageButton () {
				Command = actionCommand,
				Image = new MBImage ("Images/command_gear"),
				IsEnabledBinding = new Binding (model, "CanSubmit")
			});
			
			content = new RootGrid ();
			content.Padding = new MBThickness (20, 0, 0, 0);
			AddChildViews ();
			// If the model was already ready, AddChildViews has put the sections into content
			// before it is handed over. Otherwise they are added to this same grid later, when the
			// handler fires.
			AddScrollableRootGrid (content, true);
		}

		protected override void OnDisposed ()
		{
			// Detaches the handler so the view model no longer calls into this controller, then
			// clears the content reference and the flag.
			ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
			content = null;
			contentInitialized = false;
			base.OnDisposed ();
		}
		
		private void AddChildViews ()
		{
			// Builds only when the model is ready, and only once; a repeated IsReady notification
			// finds the flag set and returns.
			if (GetViewModel<PaydayViewModel> ().IsReady && !contentInitialized) {
				contentInitialized = true;
				AddSummary ();
				AddUnpaidPaystubs ();
				AddPaidPaystubs ();
			}
		}
		
		private void AddSummary ()
		{
			var model = GetViewModel<PaydayViewModel> ();
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontLargeNarrowBold,
				TextAlignment = MBTextAlignment.Center,
				TextBinding = new Binding (model, "DisplayName")
			});
			content.Add (MBGridSizing.Fixed, 2);
			// This frequency label and the Archived label below are bound to opposite values of
			// IsArchived, so only one of them shows.
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				IsVisibleBinding = new Binding (model, "IsArchived", new InvertBooleanConverter ()),
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.GrayText,
				TextBinding = new Binding (model, "Frequency")
			});
			content.Add (MBGridSizing.Auto, new Label () {
				Font = Fonts.FontNormal,
				IsVisibleBinding = new Binding (model, "IsArchived"),
				Text = Strings.PaydayArchived,
				TextAlignment = MBTextAlignment.Center,
				TextColor = Colors.GrayText
			});
			content.Add (MBGridSizing.Fixed, 20);
		}
		
		private void AddPaidPaystubs ()
		{
			var view = new PaidPaystubsView ();
			// The child view is initialized with this controller's Parameters. Its View then goes
			// into the grid, and AddView registers it with the controller.
			view.Initialize (Parameters);
			content.Add (MBGridSizing.Auto, view.View);
			AddView (view);
		}
		
		private void AddUnpaidPaystubs ()
		{
			var view = new UnpaidPaystubsView ();
			view.Initialize (Parameters);
			content.Add (MBGridSizing.Auto, view.View);
			AddView (view);
		}
		
		private void OnViewModelPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// An empty property name is treated like IsReady, so a notification without a specific
			// name also runs the build check.
			if ((e.PropertyName == "IsReady") || (e.PropertyName == "")) {
				AddChildViews ();
			}
		}
	}
}
