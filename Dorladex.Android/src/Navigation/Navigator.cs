/*
 * Runs Android screen navigation over a stack of controllers that the navigator builds itself.
 * Controllers are pushed only in OnControllerCreated and removed only by the pops in this class.
 * NavigateFull and NavigateFromLaunch set the navigating flag and start an activity.
 * OnControllerCreated then consumes the pending clearStack and clearControllerFromStack flags: it
 * pushes the new controller and moves displaced controllers to a list that is finished 250 ms
 * later. Back and BackToControllerOrEntryPoint pop and finish controllers, falling back to the
 * home screen or entry point. Callbacks passed to OnNavigationCompleted during navigation wait
 * until a non-splash controller resumes.
 */
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Telephony;
using Dorladex.Analytics;
using Dorladex.Controllers;
using Dorladex.Controllers.Main;
using Dorladex.Controllers.Pin;
using Dorladex.Controllers.Start;
using Dorladex.Logging;
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Scheduling;
using Dorladex.ViewModels;
using Android.Net;
using Uri = Android.Net.Uri;
using System.Collections.Generic;
using Android.App;

namespace Dorladex.Navigation
{
	sealed class Navigator : NavigatorBase
	{
		public Navigator(DorladexApplication application, IAnalyticsService analytics, DorladexClient client, DorladexLogger logger)
			: base(application, analytics, client, logger)
		{
			callbacksNavigated = new Queue<Action>();
			controllerStack = new Stack<DorladexController>();
			controllersToDispose = new List<DorladexController>();
		}

		public Stack<DorladexController> ControllerStack
		{
			get { return controllerStack; }
		}

		/// <summary>
		/// A visible popup is hidden and nothing else happens. With at most one controller on the
		/// stack, a non-entry-point screen opens the home screen, while the entry point sends the
		/// whole task to the background.
		/// </summary>
		public override void Back()
		{
			Logger.LogInfo("Navigator", "Navigating back.");

			var controller = Application.Controller;
			if (HidePopup(controller))
				return;

			if (controllerStack.Count <= 1)
			{
				// If we are already at the entry point, let the OS handle the back action
				if (!(controller is IEntryPointController))
				{
					NavigateFull<HomeScreenController>(null, DorladexControllerAnimation.Backward);
				}
				else
				{
					Application.Controller.MoveTaskToBack(true);
				}

				return;
			}

			// Set before any activity finishes, so OnNavigationCompleted callbacks queue until the
			// revealed controller resumes.
			navigating = true;
			var stack = new List<DorladexController> { controllerStack.Pop() };

			// A popup other than PIN entry closes together with the plain popups under it.
			// Example: for [Home, PopupA, PopupB] with PopupB current, PopupA is also popped and
			// Home stops the loop, so both popups finish.
			if (controller is IPopupController && !(controller is EnterPinController))
			{
				while (controllerStack.Count > 0)
				{
					var nextController = controllerStack.Peek();

					if (nextController is IStickyPopupController || !(nextController is IPopupController))
						break;

					if (nextController is IStickyWithOverlayPopupController && nextController.HasPopup)
						break;

					controllerStack.Pop();
					stack.Add(nextController);
				}
			}

			// If nothing or only the splash would remain, a non-entry-point screen goes home, and
			// the popped controllers join the delayed dispose list instead of finishing now.
			if (controllerStack.Count == 0 || controllerStack.Peek() is SplashController)
			{
				if (!(controller is IEntryPointController))
				{
					controllersToDispose.AddRange(stack);
					NavigateFull<HomeScreenController>(null, DorladexControllerAnimation.Backward);
					return;
				}
			}

			foreach (var nextController in stack)
				nextController.FinishActivityAnimated();
		}

		/// <summary>
		/// Tells the shown view model, the popup's if one is open, that it is about to be disposed,
		/// then runs normal back handling.
		/// </summary>
		public override void BackFromPhysicalButtonPress()
		{
			var controller = Application.Controller;

			if (controller != null)
			{
				ViewModel viewModel = null;

				if (controller.HasPopup)
					viewModel = controller.GetPopupViewModel<ViewModel>();
				else
					viewModel = controller.GetViewModel<ViewModel>();

				if (viewModel != null)
					viewModel.WillBeDisposed();
			}

			Back();
		}

		/// <summary>
		/// If T or an entry point is already current, its popups are hidden. Otherwise controllers
		/// are popped and finished until a non-splash T or entry point is on top. If neither is in
		/// the stack, or the loop empties it, EntryPoint is called.
		/// </summary>
		public override void BackToControllerOrEntryPoint<T>()
		{
			var controller = Application.Controller;

			if ((controller is T || controller is IEntryPointController) && HidePopups(controller))
				return;

			if (StackContains<T>() || StackContains<IEntryPointController>())
			{
				while (controllerStack.Count > 0)
				{
					var nextController = controllerStack.Peek();

					if (!(nextController is SplashController) && (nextController is T || nextController is IEntryPointController))
						return;

					navigating = true;
					controllerStack.Pop();
					nextController.FinishActivityAnimated();
				}
			}

			EntryPoint();
		}

		/// <summary>
		/// Returns true when a popup was hidden, which tells Back to stop there.
		/// </summary>
		bool HidePopup(DorladexController controller)
		{
			if (controller != null && controller.HasPopup)
			{
				Logger.LogInfo("Navigator", "Found a DorladexPopup -- hiding.");
				controller.HidePopup();
				return true;
			}

			return false;
		}

		bool HidePopups(DorladexController controller)
		{
			if (controller != null && controller.HasPopup)
			{
				Logger.LogInfo("Navigator", "Found one or more popups -- hiding.");
				controller.HidePopups();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only sets a flag; the stack is emptied when the next controller is created during
		/// navigation.
		/// </summary>
		protected override void ClearStack()
		{
			clearStack = true;
		}

		/// <summary>
		/// A controller's open popup also counts, so a popup of type T matches even though the
		/// popup itself is not on the stack.
		/// </summary>
		public override bool StackContains<T>()
		{
			foreach (var controller in controllerStack)
			{
				if (controller is T)
					return true;

				var popup = controller.Popup;
				if (popup != null && popup is T)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Chooses the action from the prefix of contact.Value. A value matching none of the three
		/// prefixes does nothing, and the web case opens DisplayValue rather than Value.
		/// </summary>
		public override void Launch(Contact contact, string displayName, string accountNumber)
		{
			// if is a hyperlink launch the url
			if (contact.Value.StartsWith("http:") || contact.Value.StartsWith("https:"))
			{
				Launch(contact.DisplayValue);
			}
			// if it's an email address compose a message
			else if (contact.Value.StartsWith("mailto:"))
			{
				var emailAddress = contact.DisplayValue;
				var subject = String.IsNullOrEmpty(accountNumber) ? Strings.CustomerSupportEmailTitle : String.Format(Strings.CustomerSupportEmailTitleFormat, accountNumber);

				var emailIntent = new Intent(Intent.ActionSend);
				emailIntent.SetType("message/rfc822");
				emailIntent.PutExtra(Intent.ExtraEmail, new[] { emailAddress });
				emailIntent.PutExtra(Intent.ExtraSubject, subject);
				Application.Controller.StartActivity(Intent.CreateChooser(emailIntent, "Send Email"));
			}
			// otherwise it's a phone number and we can open the dialer
			else if (contact.Value.StartsWith(UriSchemeTel))
			{
				// don't let devices without a phone dial
				if (TelephonyManager.FromContext(Application).PhoneType == PhoneType.None)
				{
					Application.MessageBox.ShowError(Strings.DialUnavailable);
					return;
				}

				// The dial intent only fills in the number; the user still places the call.
				var callIntent = new Intent(Intent.ActionDial);
				callIntent.SetData(Uri.Parse(contact.Value));
				Application.Controller.StartActivity(Intent.CreateChooser(callIntent, "Call"));
			}

		}

		public override void Launch(string url, bool navigateToEntryPointIfExternal)
		{
			Logger.LogInfo("Navigator", "Navigating to URL. URL={0}", url);

			// A leading slash marks an in-app route. Any other URL leaves the app, optionally
			// after moving to the home screen first.
			if (url.StartsWith("/"))
			{
				ViewNavigationUri(url, false);
			}
			else
			{
				if (navigateToEntryPointIfExternal)
					ViewHomeScreen();

				if (DeviceInfo.CanOpenUrl(url))
				{
					Uri uriUrl = Uri.Parse(url);
					Intent launchBrowser = new Intent(Intent.ActionView, uriUrl);
					try
					{
						Application.Controller.StartActivity(launchBrowser);
					}
					catch
					{
						DorladexApplication.Current.MessageBox.ShowError(Strings.LaunchError);
					}
				}
			}
			
		}


		/// <summary>
		/// Outside navigation the callback runs at once on the caller. During navigation it waits
		/// for OnControllerResumed.
		/// </summary>
		public override void OnNavigationCompleted(Action callback)
		{
			if (navigating)
				callbacksNavigated.Enqueue(callback);
			else
				callback();
		}

		public void OnControllerCreated(DorladexController controller)
		{
			if (navigating)
			{
				// clearStack or an arriving entry point moves every stacked controller to the
				// dispose list. clearControllerFromStack drops only the previous top, the popup
				// being dismissed. Both flags then reset so they apply to one navigation only.
				if (clearStack || controller is IEntryPointController)
				{
					controllersToDispose.AddRange(controllerStack);
					controllerStack.Clear();
				}
				else if (clearControllerFromStack)
				{
					controllersToDispose.Add(controllerStack.Pop());
				}

				clearStack = false;
				clearControllerFromStack = false;
			}

			controllerStack.Push(controller);

			// Finishing is deferred so displaced activities are not torn down while the new one is
			// starting.
			ScheduleDisposeControllers();
		}

		public void OnControllerDestroyed(DorladexController controller)
		{

		}

		public void OnControllerStopped(DorladexController controller)
		{

		}

		public void OnControllerStarted(DorladexController controller)
		{

		}

		public void OnControllerResumed(DorladexController controller)
		{
			// The splash only hands off to the next screen, so its resume does not end navigation.
			if (!(controller is SplashController))
				navigating = false;

			// The closure is iteratively added to, so we must dispatch each callback one by one in order to support
			// these cases where there is a chain of callback events that need to be prepared in advance.
			Scheduler.Defer(() =>
				{
					// The queue is copied and cleared first. Callbacks that start another
					// navigation and enqueue more are therefore kept for the next resume rather
					// than run in this pass.
					var callbacks = callbacksNavigated.ToArray();
					callbacksNavigated.Clear();

					for (var i = 0; i < callbacks.Length; i++)
					{
						callbacks[i]();
					}
				}
			);
		}

		protected override void NavigateFull<T>(Dictionary<string, string> parameters,
			DorladexControllerAnimation animation)
		{
			var type = typeof (T);
			Logger.LogInfo("Navigator", "Navigating to activity. Activity={0}. Parameters={1}", type.Name,
				parameters == null ? null : parameters.ToUrlParameters());

			var intent = new Intent(Android.App.Application.Context, type);
			if (parameters != null)
			{
				var bundle = new Bundle();
				bundle.PutDictionary(parameters);
				intent.PutExtras(bundle);
			}

			// The flags must be set before StartActivityAnimated, because OnControllerCreated
			// reads them when the target arrives.
			navigating = true;
			var controller = Application.Controller;
			if (ShouldDismissController<T>())
				clearControllerFromStack = true;
			controller.StartActivityAnimated(intent, animation);
		}

		public void NavigateFromLaunch()
		{
			// Peek requires at least one controller on the stack. Element 1 is the controller
			// directly under the splash, which is relaunched with a copy of its Parameters.
			if (controllerStack.Peek() is SplashController)
			{
				var controller = controllerStack.ElementAtOrDefault(1);

				if (controller != null)
				{
					var type = controller.GetType();
					var parameters = new Dictionary<string, string>(controller.Parameters);

					var intent = new Intent(Android.App.Application.Context, type);
					if (parameters != null)
					{
						var bundle = new Bundle();
						bundle.PutDictionary(parameters);
						intent.PutExtras(bundle);
					}

					navigating = true;
					Application.Controller.StartActivity(intent);
				}
				else
				{
					EntryPoint();
				}
			}
			else
			{
				EntryPoint();
			}
		}

		public override void ReviewSystemPrompt()
		{
			ViewReviewPopup();
		}

		/// <summary>
		/// Example: leaving a non-sticky popup for HomeScreenController gives true, so the popup is
		/// removed once home is created. A popup target gives false, so popups stack on each other.
		/// </summary>
		bool ShouldDismissController<T>()
		{
			var type = typeof (T);
			var popupType = typeof (IPopupController);
			var controller = Application.Controller;
			return controller is IPopupController && !(controller is IStickyPopupController) &&
				   !popupType.IsAssignableFrom(type);
		}

		void ScheduleDisposeControllers()
		{
			Scheduler.Defer(TimeSpan.FromMilliseconds(250), () =>
				{
					// Copied and cleared before finishing, so controllers added during the loop
					// wait for the next run.
					var d = new List<DorladexController>(controllersToDispose);
					controllersToDispose.Clear();
					foreach (var controller in d)
						controller.Finish();

					MBGarbageCollection.Schedule();
				}
			);
		}

		private bool clearStack;
		private bool clearControllerFromStack;
		/// <summary>
		/// True from starting an activity or popping one until a non-splash controller resumes.
		/// </summary>
		private bool navigating;
		private readonly Stack<DorladexController> controllerStack;
		/// <summary>
		/// Controllers already off the stack whose activities have not yet been finished.
		/// </summary>
		private readonly List<DorladexController> controllersToDispose;
		private Queue<Action> callbacksNavigated;

		/// <summary>
		/// Compared as a prefix of contact.Value.
		/// </summary>
		const string UriSchemeTel = "tel";
	}
}
