/*
 * Presents one balance shard as a bindable home-screen item. Most properties read straight through
 * to the shard, and visibility flags and texts are chosen by the shard's Type and SyncStatus.
 * Commands hand work to Client, Navigator and MessageBox. The constructor subscribes to the
 * shard's PropertyChanged and OnDisposed unsubscribes, and any shard change refreshes every
 * binding at once. Sync and suggestion deletion finish in callbacks that clear the sync flag or
 * IsBusy before checking IsDisposed, and a successful deletion raises Removed.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
	public class HomeScreenBalanceViewModel : ViewModel
	{
		/// <summary>
		/// Raised only from the deletion callback, when RemoveSuggestion reported no error and this
		/// item was not yet disposed.
		/// </summary>
		public event EventHandler Removed;

		private readonly ICommand commandSync;
		private readonly ICommand commandUpdate;
		private readonly ICommand commandSupport;
		private readonly ICommand commandConnectSuggestion;
		private readonly ICommand commandDeleteSuggestion;
		private readonly ICommand commandView;
		
		/// <summary>
		/// The single source for almost every value shown; the PropertyChanged handler attached to
		/// it here is removed in OnDisposed.
		/// </summary>
		private BalanceShard shard;
		private Logo logo;
		
		/// <summary>
		/// The Logo getter runs on every binding read, so this flag stops a second LoadLogo from
		/// starting while the first is still pending.
		/// </summary>
		private bool logoLoading;
		private bool isExpanded;
		/// <summary>
		/// True from the moment Sync starts until its callback runs, so IsSyncing reports progress
		/// before the shard itself does.
		/// </summary>
		private bool isSyncScheduled;
		private bool isRefreshCompleted;

		public HomeScreenBalanceViewModel(BalanceShard shard)
		{
			this.commandConnectSuggestion = new Command(ConnectSuggestion);
			this.commandDeleteSuggestion = new Command(DeleteSuggestion);
			this.commandView = new Command(View);
			this.commandSupport = new Command(ViewSupport);
			this.commandSync = new Command(Sync);
			this.commandUpdate = new Command(Update);
			
			this.shard = shard;

			// From here on the shard holds a reference to this item through the handler, until
			// OnDisposed detaches it.
			this.shard.PropertyChanged += OnShardPropertyChanged;
		}
		
		public ICommand ViewCommand
		{
			get{ return commandView; }
		}
		public ICommand SupportCommand
		{ 
			get {
				return commandSupport; 
			}
		}
		
		public bool IsSupportCommandVisible
		{
			get
			{
				// Only a closed account offers the support command; every other status hides it.
				switch (shard.SyncStatus)
				{
					case SyncStatus.AccountClosed:
						return true;

					default:
						return false;
				}
			}
		}

		public string MoreOptionsCommandText
		{
			get
			{
				switch (shard.Type)
				{
					case BalanceType.ProofsValid:
						return Dorladex.Resources.Strings.CommandLearnMore;

					default:
						return Dorladex.Resources.Strings.CommandMoreOptions;
				}
			}
		}

		public ICommand SyncCommand
		{ 
			get { return commandSync; }
		}

		public bool IsSyncCommandVisible
		{
			get
			{
				// ProofsValid and suggestion types never show Sync; for all other types the
				// shard's SyncStatus decides through IsSyncAllowed.
				switch (shard.Type)
				{
					case BalanceType.ProofsValid:
						return false;

					default:
						if (shard.Type.IsSuggestion())
						{
							return false;
						}

						return shard.SyncStatus.IsSyncAllowed();
				}
			}
		}

		public ICommand UpdateCommand
		{
			get { return commandUpdate; }
		}

		public bool IsUpdateCommandVisible
		{
			get
			{
				switch (shard.SyncStatus)
				{
					case SyncStatus.ProofMissing:
					case SyncStatus.ProofInvalid:
						return true;

					default:
						return false;
				}
			}
		}
		
		public ICommand ConnectSuggestionCommand
		{ 
			get {
				return commandConnectSuggestion; 
			}
		}

		public ICommand DeleteSuggestionCommand
		{ 
			get {
				return commandDeleteSuggestion; 
			}
		}
		
		public string ConnectSuggestionCommandText
		{
			get
			{
				switch (shard.Type)
				{
					case BalanceType.ServiceSuggestion:
						// Narrow devices get the short label; other types return null, matching
						// the hidden connect command.
						return DeviceInfo.IsNarrow ? Dorladex.Resources.Strings.CommandConnectAccountShort : Dorladex.Resources.Strings.CommandConnectAccount;
					
					default:
						return null;
				}
			}
		}

		public bool IsConnectSuggestionCommandVisible
		{ 
			get { return shard.Type == BalanceType.ServiceSuggestion; }
		}

		public bool IsDeleteSuggestionCommandVisible
		{ 
			get { return shard.Type == BalanceType.ServiceSuggestion; }
		}

		public bool IsExpanded
		{
			get { return isExpanded; }
			set
			{
				if (isExpanded != value)
				{
					isExpanded = value;

					// Analytics is recorded only on a change from collapsed to expanded; setting
					// the same value again does nothing.
					if (isExpanded)
					{
						this.Analytics.OnHomeOpenShard(shard);
					}

					OnPropertyChanged("IsExpanded");
				}
			}
		}
		
		public bool IsRefreshCompleted
		{
			get { return isRefreshCompleted; }
			set
			{
				if (isRefreshCompleted != value)
				{
					isRefreshCompleted = value;
					OnPropertyChanged("IsRefreshCompleted");
				}
			}
		}
		
		
		public string Id
		{ 
			get { return shard.Id; }
		}

		public string ServiceId
		{ 
			get { return shard.ServiceId; }
		}

		public decimal? Available
		{
			get { return shard.Available; }
		}
		
		public decimal? Credit
		{
			get { return shard.Credit; }
		}

		public string CreditText
		{
			get
			{
				decimal? credit = shard.Credit;

				// A missing credit gives null text rather than a formatted zero, so nothing is
				// shown.
				if (credit != null)
				{
					return string.Format(Dorladex.Resources.Strings.BalanceCredit, ((decimal) credit).ToCurrencyUsd());
				}

				return null;
			}
		}
		
		public decimal? Outstanding
		{
			get { return shard.Outstanding; }
		}
		
		public string OutstandingText
		{
			get
			{
				decimal? outstanding = shard.Outstanding;

				if (outstanding != null)
				{
					return string.Format(Dorladex.Resources.Strings.BalanceOutstanding, ((decimal) outstanding).ToCurrencyUsd());
				}

				return null;
			}
		}

		public BalanceType Type
		{
			get { return shard.Type; }
		}
		
		public BalanceShardRangeType BalanceShardRangeType
		{ 
			get { return shard.RangeType; }
		}
		
		public string Title
		{ 
			get { return shard.DisplayName; }
		}

		public string Details 
		{ 
			get
			{
				// Order matters: suggestion types win first, then ProofsValid, and anything else
				// falls back to nickname and name.
				if (shard.Type.IsSuggestion())
				{
					return GetSuggestionDetails();
				}

				if (shard.Type == BalanceType.ProofsValid)
				{
					return GetProofsValidDetails();
				}

				return GetDefaultDetails();
			}
		}
		
		public Logo Logo
		{ 
			get
			{
				// Loading starts lazily on the first read. If LogoId is null or empty nothing is
				// requested and the getter returns null, checking again on the next read.
				if (logo == null && !logoLoading && !IsDisposed)
				{
					if (!String.IsNullOrEmpty(shard.LogoId))
					{
						logoLoading = true;

						// The result goes through the private setter, so the new logo gets its
						// Data handler and a Logo change is raised.
						Client.LoadLogo(shard, delegate(Logo logo)
						{
							logoLoading = false;
							Logo = logo;
						});
					}
				}

				return logo;
			}
			private set
			{
				// Moves the Data subscription from the old logo to the new one; setting null, as
				// OnDisposed does, just detaches it.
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
		
		public decimal? DisplayAmount
		{ 
			get
			{
				// Available takes precedence. For example, Available null and Outstanding 40 gives
				// 40, and DisplayAmountLabel follows the same order to pick the Outstanding label.
				return shard.Available ?? shard.Outstanding;
			}
		}

		public string DisplayAmountLabel
		{
			get
			{
				if (shard.Available != null)
				{
					return Dorladex.Resources.Strings.BalanceShardAvailable;
				}
				if (shard.Outstanding != null)
				{
					return Dorladex.Resources.Strings.BalanceShardOutstanding;
				}

				return null;
			}
		}
		
		public decimal? SecondaryDisplayAmount
		{ 
			get
			{
				return shard.Credit;
			}
		}

		public bool IsSyncing
		{ 
			get
			{
				// Either flag is enough: the local flag covers a sync this item started, and the
				// shard reports syncs in progress.
				return isSyncScheduled || shard.GetIsSyncInProgress();
			}
		}

		public SyncStatusCode SyncStatusCode
		{ 
			get { return shard.SyncStatusCode; }
		}
		
		public DateTime LastSynced
		{
			get { return shard.Synced; }
		}

		public BalanceAge Age
		{
			get { return shard.GetBalanceAge(); }
		}
		
		public string Description
		{
			get
			{
				string displayName = shard.DisplayName;

				// Account and proof statuses take precedence over syncing and type, so a locked
				// account that is mid-sync still shows the locked text.
				switch (shard.SyncStatus)
				{
					case SyncStatus.AccountClosed:
						return string.Format(Dorladex.Resources.Strings.BalanceClosed, displayName);

					case SyncStatus.AccountLocked:
						return string.Format(Dorladex.Resources.Strings.BalanceLocked, displayName);

					case SyncStatus.AccountOutage:
						return string.Format(Dorladex.Resources.Strings.BalanceOutage, displayName);
					
					case SyncStatus.AccountUnavailable:
						return string.Format(Dorladex.Resources.Strings.BalancePending, displayName);

					case SyncStatus.ProofsValid:
						return string.Format(Dorladex.Resources.Strings.BalanceProofsValid, displayName);

					case SyncStatus.ProofMissing:
					case SyncStatus.ProofInvalid:
						return string.Format(Dorladex.Resources.Strings.BalanceProofsMissingInvalid, displayName);

					default:
						if (IsSyncing)
						{
							return string.Format(Dorladex.Resources.Strings.BalancesSyncing, shard.DisplayName);
						}

						switch (shard.Type)
						{
							case BalanceType.UserSuggestion:
								return string.Format(Dorladex.Resources.Strings.BalanceDescriptionUserSuggestion, displayName);

							case BalanceType.ServiceSuggestion:
								return string.Format(Dorladex.Resources.Strings.BalanceDescriptionServiceSuggestion, displayName);

							case BalanceType.LearningCenter:
							case BalanceType.Announcement:
								return null;

							case BalanceType.ProofsValid:
								return string.Format(Dorladex.Resources.Strings.BalanceDescriptionProofsValid, displayName);

							default:
								// For ordinary types, the three failure codes show the error text,
								// and any other code shows the synced text with the Synced time
								// formatted relative to now.
								switch (shard.SyncStatusCode)
								{
									case SyncStatusCode.Failed:
									case SyncStatusCode.LoginFailed:
									case SyncStatusCode.NetworkError:
										return string.Format(Dorladex.Resources.Strings.BalancesSyncError, shard.DisplayName);

									default:
										return string.Format(Dorladex.Resources.Strings.BalancesSynced, shard.DisplayName, shard.Synced.ToMinutesHoursDatePastString());
								}
						}
				}
			}
		}

		public bool IsPrimary { get { return shard.Primary; } }
		
		
		protected override void OnDisposed()
		{
			// Clearing Logo first detaches its Data handler before the shard handler is dropped.
			Logo = null;
			shard.PropertyChanged -= OnShardPropertyChanged;
			
			base.OnDisposed();
		}

		
		private string GetDefaultDetails()
		{
			// For example, nickname "Home" and name "Checking" give "Home\r\nChecking". A name
			// alone leaves a leading line break that Trim removes, giving "Checking". Neither
			// gives an empty string.
			string details = string.Empty;

			if (!String.IsNullOrEmpty(shard.BalanceNickname))
			{
				details += shard.BalanceNickname;
			}

			if (!String.IsNullOrEmpty(shard.BalanceName))
			{
				details += "\r\n";
				details += shard.BalanceName;
			}

			return details.Trim('\r', '\n');
		}
		
		private string GetSuggestionDetails()
		{
			switch (shard.Type)
			{
				case BalanceType.ServiceSuggestion:
					return Dorladex.Resources.Strings.BalanceDetailsServiceSuggestion;
				
				case BalanceType.UserSuggestion:
					return Dorladex.Resources.Strings.BalanceDetailsUserSuggestion;
				
				default:
					return null;
			}
		}

		private string GetProofsValidDetails()
		{
			return string.Format(Dorladex.Resources.Strings.BalanceDetailsProofsValid, shard.DisplayName);
		}
		
		private void Sync()
		{
			// Setting the flag before the call makes the syncing state visible at once.
			UpdateIsSyncScheduled(true);

			Client.SyncBalance(shard, delegate(ServiceError error)
			{
				// The flag is reset even for a disposed item, but an error is shown only while the
				// item is still live.
				UpdateIsSyncScheduled(false);
				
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

		private void Update()
		{
			// The Biller carries only the shard's ServiceId.
			Navigator.UpdateService(new Biller{ Id = shard.ServiceId }, false, false);
		}

		private void UpdateIsSyncScheduled(bool value)
		{
			isSyncScheduled = value;
			// An empty property name refreshes every binding, because IsSyncing also feeds
			// Description.
			OnPropertyChanged("");
		}

		private void ViewSupport()
		{
			Navigator.ViewSupport(false, false, false);
		}
		
		private void View()
		{
			Navigator.ViewBalanceShard(shard);
		}

		private void DeleteSuggestion()
		{
			// Nothing happens unless the user confirms; analytics, busy state and the removal call
			// all run inside the confirmation callback.
			MessageBox.ConfirmDeleteSuggestion(shard, delegate
			{
				this.Analytics.OnHomeDeleteSuggestion(shard);

				IsBusy = true;
				
				Biller suggestion = new Biller
				{
					Id = shard.SuggestionId
				};

				Client.RemoveSuggestion(suggestion, delegate(ServiceError error)
				{
					// IsBusy is cleared before the disposal check, so the busy state ends even if
					// the item was disposed meanwhile.
					IsBusy = false;
					
					if (IsDisposed)
					{
						return;
					}

					if (error != null)
					{
						MessageBox.ShowError(error);
					}
					else
					{
						OnRemoved();
					}
				});
			});
		}

		private void ConnectSuggestion()
		{
			this.Analytics.OnHomeAddSuggestion(shard);
			
			// Analytics is recorded for every type, but only a ServiceSuggestion leads on to
			// adding the service.
			switch (shard.Type)
			{
				case BalanceType.ServiceSuggestion:
					ConnectServiceSuggestion();
					break;
				
				default:
					break;
			}
		}

		private void ConnectServiceSuggestion()
		{
			// Both SuggestionId and RecordId are passed so the add-service flow can link the
			// suggestion to its record.
			Biller suggestion = new Biller
			{
				Id = shard.SuggestionId,
				RecordId = shard.RecordId
			};

			Navigator.AddService(suggestion, RecordType.MyAccount, false);
		}

		private void OnRemoved()
		{
			// Copying to a local keeps the null check and the call on the same handler list even
			// if subscribers change in between.
			EventHandler handler = Removed;

			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Only Data changes are forwarded as a Logo change; other logo properties are
				// ignored.
				case "Data":
					OnPropertyChanged("Logo");
					break;
			}
		}
		
		/// <summary>
		/// Runs for every shard property name, with no filtering.
		/// </summary>
		private void OnShardPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Force rebinding of all properties
			OnPropertyChanged("");
		}
	}
}
