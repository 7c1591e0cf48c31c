using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Services
{
	/// <summary>
	///     Represents a screen that shows an ability to view and manage a biller service.
	/// </summary>
	public class SubServicesViewModel : ViewModel
	{
		#region Commands

		private readonly ICommand nicknameCommand;
		private readonly ICommand deleteCommand;
		private readonly ICommand syncCommand;
		private readonly ICommand selectCommand;
		private readonly ICommand toggleHiddenSubServicesCommand;
		private readonly ICommand websiteCommand;
		private readonly ICommand archiveCommand;
		private readonly ICommand reportCommand;
		private readonly ICommand viewIssueCommand;
		private readonly ICommand viewIssueHelpCommand;

		/// <summary>
		///     Gets a command that represents the action of reporting on the account.
		/// </summary>
		public ICommand ReportCommand => reportCommand;

		/// <summary>
		///     Gets the command that represents the user selecting a sub service.
		/// </summary>
		public ICommand SelectCommand => selectCommand;

		/// <summary>
		///     Gets a command that represents the action of deleting the account from the list of user's services.
		/// </summary>
		public ICommand DeleteCommand => deleteCommand;

		/// <summary>
		///     Gets a command that represents the action of syncing the account.
		/// </summary>
		public ICommand SyncCommand => syncCommand;

		/// <summary>
		///     Gets the nickname command.
		/// </summary>
		/// <value>
		///     The nickname command.
		/// </value>
		public ICommand NicknameCommand => nicknameCommand;

		/// <summary>
		///     Gets the command that views a support ticket.
		/// </summary>
		public ICommand ViewIssueCommand => viewIssueCommand;

		/// <summary>
		///     Gets the command that views support issue help.
		/// </summary>
		public ICommand ViewIssueHelpCommand => viewIssueHelpCommand;

		/// <summary>
		///	Gets the "last updated" text.
		/// </summary>
		/// <value>The "last updated" text.</value>
		public string LastUpdated
		{
			get
			{
				if (biller != null)
				{
					// The checks run in order: Archived, then an active sync, then the last sync
					// time. A sync time is not shown when the last sync ended in a biller error.
					if (biller.Archived == true)
					{
						return Strings.Archived;
					}
					if (biller.GetIsSyncInProgress() == true)
					{
						return Strings.SyncingBiller;
					}
					var lastSynced = biller.LastSynced;
					if (lastSynced != null && biller.SyncStatus != SyncStatus.BillerAlertServerError && biller.SyncStatus != SyncStatus.BillerError)
					{
						return string.Format(Strings.LastSyncedFormat, lastSynced.Value.ToMinutesHoursDatePastString());
					}
				}

				return null;
			}
		}

		/// <summary>
		///     Gets the nickname command text.
		/// </summary>
		/// <value>
		///     The nickname command text.
		/// </value>
		public string NicknameCommandText
		{
			get
			{
				if (biller != null)
				{
					return string.IsNullOrEmpty(biller.Nickname) ? Strings.CommandAddNickname : Strings.CommandUpdateNickname;
				}
				return Strings.CommandNickname;
			}
		}
		/// <summary>
		///     Gets the command to toggle hidden subservices.
		/// </summary>
		/// <value>
		///     The command to toggle hidden subservices.
		/// </value>
		public ICommand ToggleHiddenSubServicesCommand => toggleHiddenSubServicesCommand;

		/// <summary>
		///     Gets the text of the command to toggle hidden subservices.
		/// </summary>
		/// <value>
		///     The text of the command to toggle hidden subservices.
		/// </value>
		public string ToggleHiddenSubServicesCommandText
		{
			get
			{
				return hiddenSubServicesVisible ? Strings.CommandHideHiddenSubServices : Strings.CommandShowHiddenSubServices;
			}
		}

		/// <summary>
		///     Gets a command that represents the action of archiving the account.
		/// </summary>
		public ICommand ArchiveCommand => archiveCommand;

		/// <summary>
		///     Gets a command that represents the user selecting the service's website url link.
		/// </summary>
		public ICommand WebsiteCommand => websiteCommand;

		/// <summary>
		///     Gets the website url.
		/// </summary>
		/// <value>The website url.</value>
		public string WebsiteUrl
		{
			get
			{
				if (biller != null)
				{
					return biller.GetWebsiteUrl();
				}
				return " ";
			}
		}

		/// <summary>
		///     Gets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get
			{
				if (IsEmpty)
				{
					// IsEmpty ensures biller is set here. The count is of all sub-services, so
					// every one of them is hidden by the filter; for example, 3 hidden gives the
					// plural text with 3.
					var count = biller.SubServices.Count;
					return string.Format(count == 1 ? Strings.SubServicesHiddenSingle : Strings.SubServicesHiddenMultiple, count);
				}

				return null;
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance has issue.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance has issue; otherwise, <c>false</c>.
		/// </value>
		public bool HasIssue => issue != null && issue.Status == BillerIssueStatus.Open;

		/// <summary>
		///     Gets the issue summary.
		/// </summary>
		/// <value>The issue summary.</value>
		public string IssueSummary => HasIssue ? issue.Summary : null;

		/// <summary>
		///     Gets a value indicating whether this instance is empty.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is empty; otherwise, <c>false</c>.
		/// </value>
		public bool IsEmpty => IsReady && items != null && items.Count == 0;

		/// <summary>
		///     Gets a value indicating whether this instance is sync command visible.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is sync command visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsSyncCommandVisible
		{
			get
			{
				if (biller != null && biller.Detailed)
				{
					if (biller.Archived)
					{
						return false;
					}

					if (biller.Type.IsSuggestion())
					{
						return false;
					}

					return biller.SyncStatus.IsSyncAllowed();
				}

				return false;
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance is archive command visible.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is archive command visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsArchiveCommandVisible
		{
			get
			{
				if (biller != null)
				{
					var syncStatus = biller.SyncStatus;

					if (syncStatus == SyncStatus.Error || syncStatus == SyncStatus.BillerError)
					{
						return false;
					}

					return !biller.Archived;
				}

				return false;
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance is toggle hidden sub services command visible.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is toggle hidden sub services command visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsToggleHiddenSubServicesCommandVisible
		{
			get
			{
				if (biller != null)
				{
					// This is shown when at least one sub-service is hidden, whether or not hidden
					// ones are currently displayed.
					return biller.SubServices.Count(s => s.GetIsHidden()) > 0;
				}

				return false;
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance is everything hidden.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is everything hidden; otherwise, <c>false</c>.
		/// </value>
		public bool IsEverythingHidden
		{
			get
			{
				// Empty with sub-services present means the filter hid all of them, not that the
				// biller has none.
				return IsEmpty && biller.SubServices.Count > 0;
			}
		}

		/// <summary>
		///     Gets a value indicating whether this instance is ready.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is ready; otherwise, <c>false</c>.
		/// </value>
		public bool IsReady => biller != null && biller.Detailed;

		/// <summary>
		///     Gets a value indicating whether this instance is syncing.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is syncing; otherwise, <c>false</c>.
		/// </value>
		public bool IsSyncing => IsReady && (syncPending || biller.GetIsSyncInProgress());

		private bool syncPending;

		/// <summary>
		///     Gets or sets a value indicating whether this instance is syncing.
		/// </summary>
		/// <value>
		///     <c>true</c> if this instance is syncing; otherwise, <c>false</c>.
		/// </value>
		public bool IsSyncPending
		{
			get { return syncPending; }
			set
			{
				if (syncPending != value)
				{
					syncPending = value;
					OnPropertyChanged(nameof(IsSyncPending));
					OnPropertyChanged(nameof(IsSyncing));
				}
			}
		}

		private Logo logo;
		private bool logoLoading;

		/// <summary>
		///     Gets the logo.
		/// </summary>
		public Logo Logo
		{
			get
			{
				// The first read starts one asynchronous load; logoLoading prevents duplicate
				// requests while it runs. A null logo keeps being requested on each read.
				if (biller != null && logo == null && !logoLoading && !IsDisposed)
				{
					logoLoading = true;
					Client.LoadLogo(biller, logo =>
					{
						logoLoading = false;
						Logo = logo;
					});
				}
				return logo;
			}
			private set
			{
				// The handler is moved from the old logo to the new one, so no instance keeps a
				// subscription to a replaced logo.
				if (logo != value)
				{
					if (logo != null)
					{
						logo.PropertyChanged -= OnLogoPropertyChanged;
					}

					logo = value;

					if (logo != null)
					{
						logo.PropertyChanged += OnLogoPropertyChanged;
					}

					OnPropertyChanged(nameof(Logo));
				}
			}
		}

		private Biller biller;
		private BillerIssue issue;

		/// <summary>
		///     Gets the service name.
		/// </summary>
		public string Name
		{
			get
			{
				if (biller != null)
				{
					return biller.DisplayName;
				}
				return " ";
			}
		}

		private FilteredProjectedObservableCollection<SubService, SubServiceViewModel> items;

		/// <summary>
		///     Gets the service's sub services.
		/// </summary>
		public ObservableCollection<SubServiceViewModel> Items => items;

		private bool operationPending;
		private bool hiddenSubServicesVisible;

		#endregion

		#region Constructors

		/// <summary>
		///     Initializes a new instance of the <see cref="SubServicesViewModel" /> class.
		/// </summary>
		public SubServicesViewModel()
		{
			archiveCommand = new Command(Archive);
			deleteCommand = new Command(Delete);
			nicknameCommand = new Command(Nickname);
			reportCommand = new Command(Report);
			selectCommand = new Command<SubServiceViewModel>(Select);
			syncCommand = new Command(Sync);
			toggleHiddenSubServicesCommand = new Command(ToggleHiddenSubServices);
			viewIssueCommand = new Command(ViewIssue);
			viewIssueHelpCommand = new Command(ViewIssueHelp);
			websiteCommand = new Command(ViewWebsite);
		}

		#endregion

		#region View Model

		/// <summary>
		///     Initializes the instance.
		/// </summary>
		protected override void OnInitialized()
		{
			// A biller that cannot be found closes the screen. The flags and items are built only
			// after a successful load, so each property also guards for a null biller.
			IsBusy = true;

			var serviceId = GetParameter("ServiceID");

			Client.LoadService(serviceId, biller =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (biller == null)
				{
					LogWarning("Service not found. ServiceID={0}", serviceId);
					Close();
					return;
				}

				this.biller = biller;
				// Handlers added here are removed in OnDisposed. Sub-services added later get
				// handlers through OnSubServiceCollectionChanged.
				this.biller.PropertyChanged += OnBillerPropertyChanged;
				this.biller.SubServices.CollectionChanged += OnSubServiceCollectionChanged;

				// The filter reads hiddenSubServicesVisible at evaluation time, so a toggle takes
				// effect only after Repopulate.
				items = new FilteredProjectedObservableCollection<SubService, SubServiceViewModel>(
					this.biller.SubServices,
					s => ((!s.GetIsHidden()) || hiddenSubServicesVisible),
					s => new SubServiceViewModel(this.biller, s));

				foreach (var s in this.biller.SubServices)
				{
					s.PropertyChanged += OnSubServicePropertyChanged;
				}

				// The issue lookup and refresh happen after the issues load, and this runs even if
				// that load fails.
				Client.LoadBillerIssues(error =>
				{
					if (IsDisposed)
					{
						return;
					}

					issue = Client.BillerIssues.GetOpenByRecordId(this.biller.RecordId);

					// The "Refresh" parameter forces a server refresh, and errors are shown to the
					// user only when it is forced.
					var force = HasParameter("Refresh");

					Refresh(force);

					OnPropertyChanged("");
				});
			});

			base.OnInitialized();
		}

		/// <summary>
		///     Disposes the instance.
		/// </summary>
		protected override void OnDisposed()
		{
			if (biller != null)
			{
				foreach (var s in biller.SubServices)
				{
					s.PropertyChanged -= OnSubServicePropertyChanged;
				}

				biller.PropertyChanged -= OnBillerPropertyChanged;
			}

			if (items != null)
			{
				// This removes a handler that was never added to the item view models. Each item
				// unsubscribes itself in its own OnDisposed.
				foreach (var v in items)
				{
					v.PropertyChanged -= OnSubServicePropertyChanged;
				}

				items.Dispose();
				items = null;
			}

			// Setting the logo to null through the setter detaches the logo handler.
			Logo = null;

			base.OnDisposed();
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(Models.Logo.Data):
					OnPropertyChanged(nameof(Logo));
					break;
			}
		}

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("");
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// A change in Hidden alters which items pass the filter, so the projection is
				// rebuilt before all bindings refresh.
				case nameof(SubService.Hidden):
					if (items != null)
					{
						items.Repopulate();
					}
					OnPropertyChanged("");
					break;

				case nameof(SubService.SyncInProgress):
				case nameof(SubService.SyncStatus):
					OnPropertyChanged(nameof(IsSyncing));
					break;
			}
		}

		private void OnSubServiceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (SubService subService in e.NewItems)
					{
						subService.PropertyChanged += OnSubServicePropertyChanged;
					}
					break;

				case NotifyCollectionChangedAction.Remove:
					foreach (SubService subService in e.OldItems)
					{
						subService.PropertyChanged -= OnSubServicePropertyChanged;
					}
					break;

				// Replace and Reset leave handlers unchanged. On Reset, the cleared sub-services
				// keep their subscriptions.
				case NotifyCollectionChangedAction.Replace:
				case NotifyCollectionChangedAction.Reset:
					break;

				default:

					// Move and any other action throw, so a reorder of the source collection would
					// fail here.
					throw new NotSupportedException($"Action={e.Action}");
			}
		}

		private void Sync()
		{
			if (operationPending)
			{
				return;
			}

			// Authentication errors send the user to the update screen instead of starting a sync.
			if (biller.SyncStatus == SyncStatus.AuthenticationError)
			{
				Navigator.UpdateService(biller, false);
				return;
			}

			// An identification-code status needs confirmation first; the third argument opens the
			// update screen in that mode.
			if (biller.SyncExtendedStatus == SyncExtendedStatus.TextIdentificationCode)
			{
				MessageBox.ConfirmIdentificationCodeSync(biller.DisplayName, () => Navigator.UpdateService(biller, false, true));

				return;
			}

			IsBusy = true;
			// IsSyncPending makes IsSyncing true before the biller reports that a sync is in
			// progress.
			IsSyncPending = true;

			Client.SyncService(biller, error =>
			{
				IsBusy = false;
				IsSyncPending = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
				}
			});
		}

		private void Refresh(bool force)
		{
			if (operationPending)
			{
				return;
			}

			IsBusy = true;

			Client.RefreshService(force, biller.Id, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					// A non-forced refresh shows an error only when the biller never loaded in
					// detail, and then closes the page.
					if (force)
					{
						MessageBox.ShowError(error);
					}
					else if (!biller.Detailed)
					{
						// There was an error while trying to open the page initially so we have
						// to close it. By this point, the user already clicked the biller but
						// instead of showing the the service they'll see an error saying that
						// the biller isn't available. This is undesirable but is rare enough
						// (and since the list and tile caches might be stale) that we'll do nothing
						// about it now
						MessageBox.ShowError(error, Close);
					}
				}
				else
				{
					// A new open issue is looked up from the cache, while an existing one is
					// refreshed from the server and then rebinds.
					if (issue == null)
					{
						issue = Client.BillerIssues.GetOpenByRecordId(biller.RecordId);
					}
					else
					{
						Client.RefreshBillerIssue(true, issue.RecordId, issue.Id, issueError =>
						{
							if (IsDisposed)
							{
								return;
							}

							OnPropertyChanged("");
						});
					}

					OnPropertyChanged("");

					// The service is marked as read only after a successful refresh.
					MarkAsRead();
				}
			});
		}

		private void Nickname()
		{
			if (operationPending)
			{
				return;
			}

			Navigator.ViewServiceNickname(biller);
		}

		private void Archive()
		{
			if (operationPending)
			{
				return;
			}

			MessageBox.ConfirmArchiveService(biller, () =>
			{
				// operationPending is set only after confirmation and blocks sync, refresh,
				// nickname and select until the call returns.
				operationPending = true;
				IsBusy = true;

				Client.ArchiveService(biller, error =>
				{
					operationPending = false;
					IsBusy = false;

					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						MessageBox.ShowError(error);
						return;
					}

					var text = string.Format(Strings.ServiceArchivedDescriptionFormat, biller.DisplayName);
					Notifications.ShowNotificationToast(Strings.ServiceArchived, text, () => Navigator.BackToBillersOrEntryPoint());
				});
			});
		}

		private void Delete()
		{
			if (operationPending)
			{
				return;
			}

			MessageBox.ConfirmDeleteService(biller, () =>
			{
				operationPending = true;
				IsBusy = true;

				Client.RemoveService(biller, error =>
				{
					operationPending = false;
					IsBusy = false;

					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						MessageBox.ShowError(error);
						return;
					}

					// The name comes from the biller still held after removal, for use in the
					// toast text.
					var text = string.Format(Strings.ServiceRemovedDescriptionFormat, biller.DisplayName);
					Notifications.ShowNotificationToast(Strings.ServiceRemoved, text, () => Navigator.BackToBillersOrEntryPoint());
				});
			});
		}

		private void Close() => Navigator.Back();

		private void Select(SubServiceViewModel model)
		{
			if (operationPending)
			{
				return;
			}

			Navigator.ViewSubService(biller, model.SubService);
		}

		private void ToggleHiddenSubServices()
		{
			hiddenSubServicesVisible = !hiddenSubServicesVisible;
			// The flag is flipped before Repopulate because the filter lambda reads it.
			items.Repopulate();
			OnPropertyChanged("");
		}

		private void Report() => Navigator.ViewSupportTree(biller, null);

		private bool markedAsRead;
		private bool markAsReadScheduled;

		private void MarkAsRead()
		{
			// The service is marked at most once per instance, and a pending deferral blocks
			// another being scheduled.
			if (markedAsRead || markAsReadScheduled)
			{
				return;
			}

			markAsReadScheduled = true;

			// Delay to avoid updates while parent view model is synchronizing
			Defer(TimeSpan.FromSeconds(1), () =>
			{
				markAsReadScheduled = false;

				if (IsDisposed)
				{
					return;
				}

				// If the app is in the background, the mark is skipped, and markedAsRead stays
				// false so a later refresh can try again.
				if (IsInBackground)
				{
					return;
				}

				// This is set before the call returns, so a failed mark is logged and is not
				// retried.
				markedAsRead = true;
				Client.MarkServiceAsRead(biller, error =>
				{
					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						LogWarning("Unable to mark service as read. ServiceID={0}", biller.Id);
					}
				});
			});
		}

		private void ViewWebsite()
		{
			// A missing biller gives a single space, which still passes the empty check and is
			// launched.
			var value = WebsiteUrl;
			if (string.IsNullOrEmpty(value) == false)
			{
				Navigator.Launch(value);
			}
		}

		private void ViewIssue()
		{
			if (issue != null)
			{
				Navigator.ViewBillerIssue(issue);
			}
		}

		private void ViewIssueHelp() => Navigator.ViewHelpTopicPopup("7a6e753e105042d1a7b3e276fc2f4dfd");

		#endregion
	}
}
