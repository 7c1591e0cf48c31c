using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
#if !IOS_EXTENSION
using System.Windows.Input;
#endif
using Dorladex.Models;
using Dorladex.Resources;
using Dorladex.Collections;


namespace Dorladex.ViewModels.Main {
        public class HomeScreenNotificationsViewModel : ViewModel {
		//
        // Bindable Commands.
        //
        private readonly ICommand refreshCommand;
        private readonly ICommand selectCommand;
        private readonly ICommand backCommand;
        private readonly ICommand billsCommand;
        private readonly ICommand themeCommand;
        private readonly ICommand addBillCommand;

		//
		// Members.
		//
		private FilteredProjectedObservableCollection<Notification, HomeScreenNotificationViewModel> notifications;	// Nullable.
		private bool refreshErrored;
		private bool refreshCompleted;
		private bool isReady;
		private bool isRefreshing;
		private bool isMarkAsSeenQueued;
		private bool isTabShown;
		private bool isWelcomeNotificationVisible;

		//
		// Constructor.
		//
		public HomeScreenNotificationsViewModel() {

			// Initialize.
			refreshCommand = new Command(RefreshNotifications);
			selectCommand = new Command<HomeScreenNotificationViewModel>(SelectNotification);
			backCommand = new Command(Back);
			billsCommand = new Command(BillsAction);
			themeCommand = new Command(ThemeSettingsAction);
			addBillCommand = new Command(ServiceSuggestionAction);
                       
		}

		//
		// Properties.
		//

		// Title text for the UI.
		public string Description {
			get {
				if (IsEmpty) {
					if (refreshErrored) {
						return Strings.NotificationsError;
					}
					if (refreshCompleted) {
						return Strings.NotificationsNone;
					}
				}
				return null;
			}
		}

		// Indicates the view is ready to be displayed.
		public bool IsReady {
			get { return refreshErrored || (isReady && !Client.LocalSettings.NotificationsLastRefreshed.IsEmpty()); }
		}

		// Indicates the screen is empty.
		public bool IsEmpty {
			get { return IsReady && notifications != null && notifications.Count == 0; }
		}

		// Indicates there is no data right now and it's due to an error.
		public bool IsError {
			get { return refreshErrored; }
		}

		// Notifications.
		public ObservableCollection<HomeScreenNotificationViewModel> Items {
			get { return notifications; }
		}

		// Commands.
		public ICommand RefreshCommand {
			get { return refreshCommand; }
		}
		public ICommand SelectCommand {
			get { return selectCommand; }
		}
		public ICommand BackCommand {
			get { return backCommand; }
		}
		public ICommand BillsCommand {
			get { return billsCommand; }
		}
		public ICommand ThemeCommand {
			get { return themeCommand; }
		}
		public ICommand AddBillCommand {
			get { return addBillCommand; }
		}

		/// <summary>
		/// Toggles showing the welcome message notification inside the inline notifications pane.
		/// </summary>
		public bool IsWelcomeMessageNotificationVisible {
			get { return isWelcomeNotificationVisible; }
			set {
				if (isWelcomeNotificationVisible != value) {
					isWelcomeNotificationVisible = value;
					OnPropertyChanged(nameof(IsWelcomeMessageNotificationVisible));
				}
			}
		}

		// True if the containing notification tab is being shown.
		// False if the containing notification tab is hidden.
		// Default value is False.
		public bool IsTabShown {
			get { return isTabShown; }
			set {
				if (isTabShown != value) {
				   isTabShown = value;
					if (isWelcomeNotificationVisible && isTabShown) {
						Client.UpdateSettings(welcomeMessageViewed: true);
					}
					OnPropertyChanged(nameof(IsTabShown));
				}
			}
		}

		//
		// Lifecycle Methods.
		//
		public void OnSelected() {
			if (isReady) {
				Analytics.OnNotificationsViewed();
				MarkAsSeen();
			}
		}

		//
		// Override Methods.
		// 
		protected override void OnInitialized() {
			// Load from cache.
			Defer(TimeSpan.FromMilliseconds(300), () => {	// Wait for other screens to transition.
				IsBusy = true;
				Client.LoadNotifications(error => {
					IsBusy = false;
					if (IsDisposed) return;

					// Create the collection.
					notifications = new FilteredProjectedObservableCollection<Notification, HomeScreenNotificationViewModel>(
                        Client.Notifications,
                        n => !n.InboxDismissed,
						n => new HomeScreenNotificationViewModel(n),
						nameof(Notification.InboxDismissed)
					);
					notifications.CollectionChanged += OnNotificationsCollectionChanged;

					// Show the welcome message notification view if it's the first time user has ever looked at Inbox or
					// has not yet clicked on the notification
					if (notifications.Contains(notification => notification.Notification.TopicId == "b197b33c21f74ebaa5785f4c42ef79a1") && !Client.Settings.WelcomeMessageViewed) {
						IsWelcomeMessageNotificationVisible = true;
					}

					// Wait a moment then transition.
					int pause = isTabShown ? 150 : 1000;
					Defer(TimeSpan.FromMilliseconds(pause), () => {

						// Non-blocking refresh.
						Defer(() => Refresh(error != null));
						isReady = true;
						OnPropertyChanged(string.Empty);
					});
				});
			});
		}

		protected override void OnDisposed() {
			// Clean up collection from memory.
			if (notifications != null) {
				notifications.CollectionChanged -= OnNotificationsCollectionChanged;
				notifications.Dispose();
				notifications = null;
			}

			isReady = false;
			isRefreshing = false;
			isMarkAsSeenQueued = false;
			refreshErrored = false;
			refreshCompleted = false;
			base.OnDisposed();
		}

		// Refresh notifications.
		private void RefreshNotifications() {
			Refresh(true);
		}

		// Refreshes notifications.
		private void Refresh(bool force) {
			// Don't queue multiple refreshes.
			if (isRefreshing) return;
			isRefreshing = true;
			IsBusy = true;
			Client.RefreshNotifications(force, error => {
				IsBusy = false;
				isRefreshing = false;
				if (IsDisposed) return;
				if (error != null) {
					//
					// Refresh failed.
					// 
					if (force) {
						MessageBox.ShowError(error);
					}
					refreshCompleted = false;
					refreshErrored = true;
				} else {
					//
					// Refresh completed.
					//
					refreshCompleted = true;
					refreshErrored = false;
				}

				// Mark notifications as seen.
				if (force || isMarkAsSeenQueued) {
					MarkAsSeen();
				}

				// Refresh bound properties.
				OnPropertyChanged(string.Empty);
			});
		}

		// Marks notifications as "seen".
		private void MarkAsSeen() {

			// Queue mark as seen if notifications are being refreshed.
			if (isRefreshing) {
				isMarkAsSeenQueued = true;
				return;
			}

			// Mark collection as seen.
			isMarkAsSeenQueued = false;
			if (notifications != null) {
				if (notifications.Any(n => !n.Seen)) {
					Client.MarkNotificationsAsSeen(error => {
						if (IsDisposed) return;
						if (error != null) {
							LogWarning("Unable to mark notifications as seen.");
						}
						// Refresh bound properties (the tab's badge counts the unseen ones).
						OnPropertyChanged(string.Empty);
					});
				}
			}
		}
		private void Back()
		{
			IsWelcomeMessageNotificationVisible = false;
		}
		private void BillsAction()
        {
			Navigator.ViewHomeScreen(view: HomeScreenView.Default);
		}
		private void ThemeSettingsAction()
        {
			Navigator.ViewThemeSetting();
        }
		private void ServiceSuggestionAction()
        {
            if (Client.Billers.Contains(biller => biller.Type == BillerType.Landlord))
            {
				Navigator.LinkNextBiller();
            }
            else
            {
                Navigator.ChooseService(RecordType.Bill, false);
            }
        }
        #region "Select a Notification"

        // Triggered by the notification view model
        private void SelectNotification(HomeScreenNotificationViewModel model) {
			// Get the actual model.
			Notification notification = model.Notification;

			// The welcome message is shown inline.
			if (notification.TopicId == "b197b33c21f74ebaa5785f4c42ef79a1") {
				IsWelcomeMessageNotificationVisible = true;
				return;
			}

			// Analytics.
			Analytics.OnNotificationsViewNotification(notification);
			// Navigate.
			Navigator.ViewNotification(notification);
		}

        #endregion


		// Triggered when the collection changes.
		private void OnNotificationsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			OnPropertyChanged(string.Empty);
		}
	}
}
