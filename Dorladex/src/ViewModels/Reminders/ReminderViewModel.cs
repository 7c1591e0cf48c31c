/*
 * Backs the screen for one reminder, held as a Biller that is loaded by the "ReminderID"
 * parameter. OnInitialized calls Populate, which loads the biller, subscribes to its changes,
 * raises a change for every property and then refreshes it, forcing the refresh only when a
 * "Refresh" parameter is present. Archive and Delete ask for confirmation first; while either
 * runs, operationPending makes Archive, Delete and Refresh return early. A successful refresh
 * schedules a deferred mark-as-read. Each async callback returns early once IsDisposed is set, and
 * Close picks its navigation target from what the update screen reported.
 */
using System;
using System.ComponentModel;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Reminders
{
	public class ReminderViewModel : ViewModel
	{
		#region Constructors

		public ReminderViewModel()
		{
			archiveCommand = new Command(Archive);
			deleteCommand = new Command(Delete);
			refreshCommand = new Command(Refresh);
			reportCommand = new Command(Report);
			updateCommand = new Command(Update);
			closeCommand = new Command(Close);
		}

		#endregion

		#region Commands

		private readonly ICommand archiveCommand;

		public ICommand ArchiveCommand
		{
			get { return archiveCommand; }
		}

		private readonly ICommand deleteCommand;

		public ICommand DeleteCommand
		{
			get { return deleteCommand; }
		}

		private readonly ICommand refreshCommand;

		public ICommand RefreshCommand
		{
			get { return refreshCommand; }
		}

		private readonly ICommand reportCommand;

		public ICommand ReportCommand
		{
			get { return reportCommand; }
		}

		private readonly ICommand updateCommand;

		public ICommand UpdateCommand
		{
			get { return updateCommand; }
		}

		private readonly ICommand closeCommand;

		public ICommand CloseCommand
		{
			get { return closeCommand; }
		}

		#endregion

		#region Properties

		public bool IsArchiveCommandVisible
		{
			// True only for a loaded biller that is not archived.
			get { return biller != null && !biller.Archived; }
		}

		private Biller biller;

		public Biller Biller
		{
			get { return biller; }
		}

		public bool IsReady
		{
			// Ready means the biller is loaded and its details have arrived.
			get { return biller != null && biller.Detailed; }
		}

		public string Subtitle
		{
			get
			{
				if (biller != null && biller.Archived)
				{
					return Strings.Archived;
				}

				return null;
			}
		}

		/// <summary>
		/// Backs DeletePending, and is also set by Archive; Archive, Delete and Refresh all return
		/// early while it is true.
		/// </summary>
		private bool operationPending;

		public bool DeletePending
		{
			get { return operationPending; }
			set
			{
				if (operationPending != value)
				{
					operationPending = value;

					OnPropertyChanged("DeletePending");
				}
			}
		}

		private Logo logo;
		private bool logoLoading;

		public Logo Logo
		{
			get
			{
				// The first read with no cached logo starts a lazy load, which needs a biller with
				// a non-empty LogoId. logoLoading stops repeated reads from starting duplicate
				// loads, and the getter returns null until the callback assigns the result through
				// the setter, which raises "Logo".
				if (biller != null && !IsDisposed && logo == null && !logoLoading && !string.IsNullOrEmpty(biller.LogoId))
				{
					logoLoading = true;

					Client.LoadLogo(biller, (logo) =>
					{
						logoLoading = false;

						Logo = logo;
					});
				}

				return logo;
			}
			private set
			{
				// Moves the Data-change subscription from the old logo to the new one so a
				// replaced logo stops notifying this view model. Assigning null, on a LogoId
				// change or on disposal, makes the next read load again.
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

					OnPropertyChanged("Logo");
				}
			}
		}

		public string Name
		{
			get { return biller != null ? biller.DisplayName : null; }
		}

		public bool CanSubmit
		{
			// Depends on IsReady, IsBusy and IsDisposed, which is why OnPropertyChanged re-raises
			// it on every change.
			get { return IsReady && !IsBusy && !IsDisposed; }
		}

		#endregion

		#region Overrides

		protected override void OnInitialized()
		{
			Populate();

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			// Detaches from the biller before dropping it so later biller changes do not reach a
			// disposed view model; the Logo = null below also removes the logo subscription.
			if (biller != null)
			{
				biller.PropertyChanged -= OnBillerPropertyChanged;
				biller = null;
			}

			Logo = null;

			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// Uses the base method directly; calling this override here would raise CanSubmit
			// again without end.
			base.OnPropertyChanged("CanSubmit");
		}

		#endregion

		#region Actions

		private void Populate()
		{
			var reminderId = GetParameter("ReminderID");
			IsBusy = true;

			Client.LoadReminder(reminderId, (biller) =>
			{
				IsBusy = false;

				// IsBusy is cleared before the disposal check, so a disposed view model is never
				// left busy.
				if (IsDisposed)
				{
					return;
				}

				// A missing reminder is logged and the screen closes.
				if (biller == null)
				{
					LogWarning("Reminder not found. ReminderID={0}", reminderId);

					Close();
					return;
				}

				this.biller = biller;
				this.biller.PropertyChanged += OnBillerPropertyChanged;

				// By the INotifyPropertyChanged convention, an empty name tells bindings that
				// every property changed.
				OnPropertyChanged("");

				var refresh = HasParameter("Refresh");
				Refresh(refresh);
			});
		}

		private void Archive()
		{
			if (operationPending)
			{
				return;
			}

			// The flag is set only after confirmation, so a cancelled dialog leaves other actions
			// available.
			MessageBox.ConfirmArchiveReminder(biller,
				() =>
				{
					operationPending = true;
					IsBusy = true;

					Client.ArchiveReminder(biller, error =>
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

						// The toast's action returns to the billers list or the entry point.
						var description = string.Format(Strings.ReminderArchivedDescriptionFormat, biller.DisplayName);

						Notifications.ShowNotificationToast(Strings.ReminderArchived, description,
							() =>
							{
								Navigator.BackToBillersOrEntryPoint();
							});
					});
				});
		}

		private void Delete()
		{
			if (operationPending)
			{
				return;
			}

			MessageBox.ConfirmDeleteReminder(biller,
				() =>
				{
					operationPending = true;
					IsBusy = true;

					Client.RemoveReminder(biller, error =>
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

						var description = string.Format(Strings.ReminderRemovedDescriptionFormat, biller.DisplayName);

						Notifications.ShowNotificationToast(Strings.ReminderRemoved, description,
							() =>
							{
								Navigator.BackToBillersOrEntryPoint();
							});
					});
				});
		}

		private void Refresh()
		{
			Refresh(true);
		}

		/// <summary>
		/// Needs a loaded biller, because it reads biller.Id.
		/// </summary>
		private void Refresh(bool force)
		{
			if (operationPending)
			{
				return;
			}

			IsBusy = true;

			Client.RefreshReminder(force, biller.Id, error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					// A forced refresh always reports its error. An unforced one reports it only
					// when no details are loaded yet, and then passes Close so the screen can
					// leave, since it has nothing to show.
					if (force)
					{
						MessageBox.ShowError(error);
					}
					else if (!biller.Detailed)
					{
						MessageBox.ShowError(error, Close);
					}
				}
				else
				{
					// A successful refresh re-raises every property and starts the read marking.
					OnPropertyChanged("");
					MarkAsRead();
				}
			});
		}

		private void Update()
		{
			// Stores the update screen's result, which Close reads to decide where to go back.
			Navigator.UpdateReminder(biller, false, updated => this.updated = updated);
		}

		private void Report()
		{
			Navigator.ViewSupportTree(biller, null);
		}

		private bool markedAsRead;
		private bool markAsReadScheduled;

		/// <summary>
		/// markAsReadScheduled stops a second deferral while one waits, so two successful refreshes
		/// within a second produce one request. If the deferral fires while the app is in the
		/// background, only the scheduled flag clears, so the next successful refresh tries again.
		/// markedAsRead is set before the request, so a failed request is only logged and never
		/// retried.
		/// </summary>
		private void MarkAsRead()
		{
			if (markedAsRead || markAsReadScheduled)
			{
				return;
			}

			markAsReadScheduled = true;

			Defer(TimeSpan.FromSeconds(1.0),
				() =>
				{
					markAsReadScheduled = false;

					if (IsDisposed)
					{
						return;
					}

					if (IsInBackground)
					{
						return;
					}

					markedAsRead = true;

					Client.MarkReminderAsRead(biller, error =>
					{
						if (IsDisposed)
						{
							return;
						}

						if (error != null)
						{
							LogWarning("Unable to mark reminder as read. ReminderID={0}", biller.Id);
						}
					});
				});
		}

		private bool updated;

		private void Close()
		{
			// After a change made through the update screen, it goes to the billers list or the
			// entry point instead of the previous page.
			if (updated)
			{
				Navigator.BackToBillersOrEntryPoint();
			}
			else
			{
				Navigator.Back();
			}
		}

		#endregion

		#region Handlers

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "DisplayName":
					OnPropertyChanged("Name");
					break;

				case "LogoId":
					// Drops the cached logo so the next read of Logo loads the new one.
					Logo = null;
					break;
			}
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					// Logo data that arrives later re-raises Logo so bindings redraw it.
					OnPropertyChanged("Logo");
					break;
			}
		}

		#endregion
	}
}
