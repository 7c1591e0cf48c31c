/*
 * Loads a biller and its record from the navigation parameters, then builds one ProofViewModel per
 * proof on the record. Loading runs as a chain: OnInitialized starts it, OnBillerLoaded handles
 * the biller when one is named, and LoadRecord runs last, picks the form and refreshes every
 * binding. On the service form, AddService validates the proofs and hands off to Submit,
 * OnSubmitCompleted, the sync monitor and OnSyncCompleted, which moves OperationStatusStage from 0
 * through 2 and ends in Complete. On the reminder form, AddReminder sends the chosen frequency,
 * due date, amount and interval in one call. Each asynchronous callback first checks IsDisposed,
 * and the handler on the current biller is moved whenever a new biller replaces it.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Dorladex.Credentials;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Billers
{
	/// <summary>
	/// Links a biller by the login details (proofs) its record asks for, or, on the other form,
	/// sets a reminder for it. The biller comes from one of the RecordID, SuggestedRecordID,
	/// SuggestionID, ReminderID or ServiceID parameters; the form fields always come from the
	/// biller's record. While the link runs, the overlay follows the sync until it is done.
	/// </summary>
	public class AddBillerViewModel : FollowUpCapableViewModel
	{
		#region Fields

		/// <summary>
		/// Each command is created once in the constructor and bound to a private or protected
		/// method of this class; the public properties below only hand them out.
		/// </summary>
		private readonly ICommand cancelCommand;
		private readonly ICommand skipCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand securityCommand;
		private readonly ICommand resetPasswordCommand;
		private readonly ICommand newAccountCommand;
		private readonly ICommand removeSuggestionCommand;
		private readonly ICommand addServiceCommand;
		private readonly ICommand autoFillCommand;
		private readonly ICommand switchCommand;
		private readonly ICommand addReminderCommand;
		private readonly ICommand reminderChooseFrequencyCommand;
		private readonly ICommand reminderChooseIntervalCommand;
		private readonly ICommand reminderChooseNextOccurenceCommand;
		/// <summary>
		/// Stays null until the LoadRecord callback succeeds; IsReady, HasProofs and the brand
		/// properties all read it.
		/// </summary>
		private Record record;
		/// <summary>
		/// Stays null when the screen opens by RecordID or SuggestedRecordID, until a submit
		/// returns a biller; while set, OnBillerPropertyChanged is subscribed to it.
		/// </summary>
		private Biller biller;
		/// <summary>
		/// Rebuilt by PopulateProofs; null before the record loads and again after DisposeProofs.
		/// </summary>
		private ObservableCollection<ProofViewModel> proofs;
		private AddServiceForms selectedForm;
		private Logo logo;
		/// <summary>
		/// Set while a logo load is in flight so repeated reads of BillerLogo start only one load.
		/// </summary>
		private bool logoLoading;
		private Logo largeLogo;
		private bool largeLogoLoading;
		private bool isProofsLoading;
		/// <summary>
		/// Set to 0 by AddService, 1 by Submit and 2 by OnSubmitCompleted, each paired with a
		/// status text.
		/// </summary>
		private int operationStatusStage;
		private string operationStatusText;
		private ReminderFrequency? reminderFrequency;
		private ReminderInterval? reminderInterval;
		/// <summary>
		/// An empty date, tested with IsEmpty, means no next occurrence has been chosen yet.
		/// </summary>
		private DateTime reminderDueDate;
		private decimal reminderAmountDue;
		private bool isPickerVisible;

		#endregion

		#region Constructor

		/// <summary>
		/// Only the commands are built here; nothing loads until OnInitialized, so the data
		/// properties start null or false.
		/// </summary>
		public AddBillerViewModel()
		{
			this.cancelCommand = new Command(this.Cancel);
			this.skipCommand = new Command(this.Skip);
			this.helpCommand = new Command(this.Help);
			this.securityCommand = new Command(this.Security);
			this.resetPasswordCommand = new Command(this.ResetPassword);
			this.newAccountCommand = new Command(this.NewAccount);
			this.removeSuggestionCommand = new Command(this.RemoveSuggestion);
			this.addServiceCommand = new Command(this.AddService);
			this.autoFillCommand = new Command(this.AutoFill);
			this.switchCommand = new Command(this.Switch);
			this.addReminderCommand = new Command(this.AddReminder);
			this.reminderChooseFrequencyCommand = new Command(this.ChooseFrequency);
			this.reminderChooseIntervalCommand = new Command(this.ChooseInterval);
			this.reminderChooseNextOccurenceCommand = new Command(this.ChooseNextOccurence);
		}

		#endregion

		#region Commands

		public ICommand CancelCommand { get { return this.cancelCommand; } }

		public ICommand SkipCommand { get { return this.skipCommand; } }

		public ICommand HelpCommand { get { return this.helpCommand; } }

		public ICommand SecurityCommand { get { return this.securityCommand; } }

		public ICommand ResetPasswordCommand { get { return this.resetPasswordCommand; } }

		public ICommand NewAccountCommand { get { return this.newAccountCommand; } }

		public ICommand RemoveSuggestionCommand { get { return this.removeSuggestionCommand; } }

		public ICommand AddServiceCommand { get { return this.addServiceCommand; } }

		public ICommand AutoFillCommand { get { return this.autoFillCommand; } }

		public ICommand SwitchCommand { get { return this.switchCommand; } }

		public ICommand AddReminderCommand { get { return this.addReminderCommand; } }

		public ICommand ReminderChooseFrequencyCommand { get { return this.reminderChooseFrequencyCommand; } }

		public ICommand ReminderChooseIntervalCommand { get { return this.reminderChooseIntervalCommand; } }

		public ICommand ReminderChooseNextOccurenceCommand { get { return this.reminderChooseNextOccurenceCommand; } }

		#endregion

		#region Properties

		public bool IsReady
		{
			// A biller alone is not enough: the form fields come from the record, so the screen
			// counts as ready only once the record has loaded.
			get { return this.record != null; }
		}

		public bool IsFirstRun
		{
			get { return HasParameter("FirstRun"); }
		}

		/// <summary>
		/// The id of the biller being linked, once one exists; push notifications about it are held
		/// back while this screen is open.
		/// </summary>
		public string ServiceId
		{
			get { return this.biller != null ? this.biller.Id : null; }
		}

		public virtual string Title
		{
			get { return this.selectedForm == AddServiceForms.Reminder ? Strings.AddReminderTitle : Strings.AddServiceTitle; }
		}

		public string BillerName
		{
			get
			{
				if (this.biller != null)
				{
					return this.biller.DisplayName;
				}
				// With no biller yet, for example when opened by RecordID, the record's own name
				// is used; this is null before the record loads.
				return this.record?.Name;
			}
		}

		public string BillerWebsiteUrl
		{
			get { return this.record?.WebsiteUrl; }
		}

		public virtual string BillerTitle
		{
			get
			{
				if (this.selectedForm == AddServiceForms.Reminder)
				{
					return Strings.AddServiceAddReminder;
				}
				return string.Format(Strings.UpdateServiceServicesLoginDetailsTitle, BillerName);
			}
		}

		public bool IsBillerTitleVisible
		{
			// Hidden until the record has loaded and a name is known, so the formatted title never
			// shows an empty name.
			get { return IsReady && !string.IsNullOrEmpty(BillerName); }
		}

		public virtual string Description
		{
			get { return this.selectedForm == AddServiceForms.Reminder ? Strings.AddReminderDescription : Strings.UpdateServiceLinkingDescription; }
		}

		public string ServiceTermsOfService
		{
			get { return string.Format(Strings.AddBillerPermission, BillerName); }
		}

		/// <summary>
		/// A record with brand colors is drawn on its own color with its large logo.
		/// </summary>
		public bool IsBranded
		{
			get { return !string.IsNullOrEmpty(BillerColor); }
		}

		public string BillerColor
		{
			get { return this.record?.BrandColor; }
		}

		public string BillerAccentColor
		{
			get { return this.record?.BrandAccentColor; }
		}

		public Logo BillerLogo
		{
			get
			{
				// Loaded lazily on the first read, once at a time, from the record.
				if (this.record != null && this.logo == null && !this.logoLoading && !IsDisposed)
				{
					this.logoLoading = true;
					// The callback assigns through the private setter, which moves the Data
					// handler onto the new logo. If the loader returns null, logo stays null and
					// the next read starts another load.
					Client.LoadLogo(this.record, logo =>
					{
						this.logoLoading = false;
						BillerLogo = logo;
					});
				}
				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					// The old logo loses its handler first, so a replaced logo no longer raises
					// BillerLogo.
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= OnLogoPropertyChanged;
					}
					this.logo = value;
					if (this.logo != null)
					{
						this.logo.PropertyChanged += OnLogoPropertyChanged;
					}
					OnPropertyChanged("BillerLogo");
				}
			}
		}

		public Logo BillerLargeLogo
		{
			get
			{
				// IsBranded is false while record is null, so record.LogoId is read only after the
				// record has loaded.
				if (IsBranded && this.largeLogo == null && !this.largeLogoLoading && !IsDisposed && !string.IsNullOrEmpty(this.record.LogoId))
				{
					this.largeLogoLoading = true;
					Client.LoadLargeLogo(this.record.LogoId, logo =>
					{
						this.largeLogoLoading = false;
						BillerLargeLogo = logo;
					});
				}
				return this.largeLogo;
			}
			private set
			{
				if (this.largeLogo != value)
				{
					if (this.largeLogo != null)
					{
						this.largeLogo.PropertyChanged -= OnLargeLogoPropertyChanged;
					}
					this.largeLogo = value;
					if (this.largeLogo != null)
					{
						this.largeLogo.PropertyChanged += OnLargeLogoPropertyChanged;
					}
					OnPropertyChanged("BillerLargeLogo");
				}
			}
		}

		public ObservableCollection<ProofViewModel> Proofs
		{
			get { return this.proofs; }
		}

		public bool IsProofsLoading
		{
			get { return this.isProofsLoading; }
			private set
			{
				if (this.isProofsLoading != value)
				{
					this.isProofsLoading = value;
					OnPropertyChanged("IsProofsLoading");
				}
			}
		}

		public AddServiceForms SelectedForm
		{
			get { return this.selectedForm; }
			private set
			{
				if (this.selectedForm != value)
				{
					this.selectedForm = value;
					// The titles and descriptions follow the form.
					OnPropertyChanged("");
				}
			}
		}

		/// <summary>
		/// Both forms are offered only for a biller that can be linked and that is not a reminder
		/// already.
		/// </summary>
		public bool IsSwitchCommandVisible
		{
			// The AccountSync and InputOnly openings also hide it, so those screens stay on the
			// service form that LoadRecord picks for a record with proofs.
			get { return HasProofs && !HasParameter("ReminderID") && !HasParameter("AccountSync") && !HasParameter("InputOnly"); }
		}

		public string AddServiceCommandText
		{
			get { return Strings.CommandAddService; }
		}

		public string AddReminderCommandText
		{
			get { return Strings.CommandAddReminder; }
		}

		public bool IsResetPasswordCommandVisible
		{
			get { return !string.IsNullOrEmpty(ResetPasswordUrl); }
		}

		public string ResetPasswordCommandText
		{
			// Null when the biller offers no reset URL, so the link has no text.
			get { return IsResetPasswordCommandVisible ? Strings.AddBillerForgotDetails : null; }
		}

		public bool IsNewAccountCommandVisible
		{
			get { return !string.IsNullOrEmpty(CreateAccountUrl); }
		}

		public bool IsRemoveSuggestionCommandVisible
		{
			// Only a biller whose type is a suggestion can be removed from here.
			get { return this.biller != null && this.biller.Type.IsSuggestion(); }
		}

		public int OperationStatusStage
		{
			get { return this.operationStatusStage; }
			protected set
			{
				if (this.operationStatusStage != value)
				{
					this.operationStatusStage = value;
					OnPropertyChanged("OperationStatusStage");
				}
			}
		}

		public string OperationStatusText
		{
			get { return this.operationStatusText; }
			protected set
			{
				if (this.operationStatusText != value)
				{
					this.operationStatusText = value;
					OnPropertyChanged("OperationStatusText");
				}
			}
		}

		public ReminderFrequency? ReminderFrequency
		{
			get { return this.reminderFrequency; }
			set
			{
				if (this.reminderFrequency != value)
				{
					this.reminderFrequency = value;
					OnPropertyChanged("ReminderFrequency");
				}
			}
		}

		public ReminderInterval? ReminderInterval
		{
			get { return this.reminderInterval; }
			set
			{
				if (this.reminderInterval != value)
				{
					this.reminderInterval = value;
					OnPropertyChanged("ReminderInterval");
				}
			}
		}

		public string ReminderDueDateString
		{
			// Null while no date is chosen; otherwise the date is formatted with the resource
			// format.
			get { return this.reminderDueDate.IsEmpty() ? null : this.reminderDueDate.ToString(Strings.ReminderNextOccurrenceFormat); }
		}

		public decimal ReminderAmountDue
		{
			get { return this.reminderAmountDue; }
			set
			{
				if (this.reminderAmountDue != value)
				{
					this.reminderAmountDue = value;
					// Validation runs before the notifications, so the error state is already set
					// when the view refreshes; AddReminder reads HasErrors.
					Validate("ReminderAmountDue", value, Biller.IsReminderAmountDueValid);
					OnPropertyChanged("ReminderAmountDue");
					OnPropertyChanged("ReminderAmountDueString");
				}
			}
		}

		public string ReminderAmountDueString
		{
			// A zero amount gives null, so the field shows empty rather than a zero amount.
			get { return this.reminderAmountDue != 0 ? this.reminderAmountDue.ToCurrencyUsd() : null; }
		}

		/// <summary>
		/// The biller that already exists for this record, if any: a suggestion, a reminder or the
		/// user's own service.
		/// </summary>
		protected Biller Biller
		{
			get { return this.biller; }
		}

		protected virtual string PendingTitle
		{
			get { return string.Format(Strings.AddBillerLinking, BillerName); }
		}

		protected virtual string PendingText
		{
			get { return Strings.LinkBillersSyncingDescription; }
		}

		protected virtual string CompletedTitle
		{
			get { return Strings.AddedServiceTitle; }
		}

		protected virtual string CompletedText
		{
			get { return string.Format(Strings.AddServiceCompletedDescriptionFormat, BillerName); }
		}

		protected bool HasProofs
		{
			// False while the record is missing, or while its Proofs list is null or empty; this
			// decides the starting form and whether the switch command is shown.
			get { return this.record != null && this.record.Proofs != null && this.record.Proofs.Count > 0; }
		}

		private string ResetPasswordUrl
		{
			get { return this.biller != null ? this.biller.GetResetPasswordUrl() : null; }
		}

		private string CreateAccountUrl
		{
			get { return this.biller != null ? this.biller.GetCreateAccountUrl() : null; }
		}

		private BillerCategory Category
		{
			get
			{
				// An explicit BillerCategory parameter wins; otherwise the biller's category is
				// used, else one is derived from the record.
				if (HasParameter("BillerCategory"))
				{
					return (BillerCategory)GetParameterAsInt32("BillerCategory");
				}
				// Read only from Submit and AddReminder, which both run after the record has
				// loaded, so record is set when biller is null.
				return this.biller != null ? this.biller.Category : this.record.ToBillerCategory();
			}
		}

		#endregion

		#region View Model

		/// <summary>
		/// Finds the existing biller first, when one is named, and then its record.
		/// </summary>
		protected override void OnInitialized()
		{
			// Both flags stay set until the LoadRecord callback; on the biller-not-found path,
			// OnBillerLoaded clears IsBusy itself.
			IsBusy = true;
			IsProofsLoading = true;

			// Order of precedence: ServiceID, then SuggestionID, ReminderID, SuggestedRecordID and
			// finally RecordID. With both ServiceID and RecordID given, the service is loaded and
			// the record comes from its RecordId.
			if (HasParameter("ServiceID") || HasParameter("SuggestionID"))
			{
				var serviceId = HasParameter("ServiceID") ? GetParameter("ServiceID") : GetParameter("SuggestionID");
				// The id is passed along only so a missing biller can be logged with it.
				Client.LoadService(serviceId, biller => OnBillerLoaded(biller, serviceId));
			}
			else if (HasParameter("ReminderID"))
			{
				var reminderId = GetParameter("ReminderID");
				Client.LoadReminder(reminderId, biller => OnBillerLoaded(biller, reminderId));
			}
			else if (HasParameter("SuggestedRecordID"))
			{
				LoadRecord(GetParameter("SuggestedRecordID"));
			}
			else
			{
				LoadRecord(GetParameter("RecordID"));
			}
		}

		protected override void OnDisposed()
		{
			// The biller is detached before the proofs and logos are dropped; assigning null to
			// each logo goes through its setter, which removes its Data handler.
			if (this.biller != null)
			{
				this.biller.PropertyChanged -= OnBillerPropertyChanged;
			}
			DisposeProofs();
			BillerLogo = null;
			BillerLargeLogo = null;
			base.OnDisposed();
		}

		#endregion

		#region Loading

		private void OnBillerLoaded(Biller biller, string id)
		{
			// A load can finish after the screen has closed; the state is then left untouched.
			if (IsDisposed)
			{
				return;
			}

			// Without a biller there is no record id, so the screen logs the id and goes back
			// instead of loading a record.
			if (biller == null)
			{
				IsBusy = false;
				LogWarning("Biller not found. ID={0}", id);
				Navigator.Back();
				return;
			}

			this.biller = biller;
			// Subscribed before the record loads, so a DisplayName change during the load already
			// refreshes BillerName.
			this.biller.PropertyChanged += OnBillerPropertyChanged;
			LoadRecord(biller.RecordId);
		}

		private void LoadRecord(string recordId)
		{
			Client.LoadRecord(recordId, record =>
			{
				// The busy flags are cleared before the IsDisposed check, so they reset however
				// the load ends.
				IsBusy = false;
				IsProofsLoading = false;

				if (IsDisposed)
				{
					return;
				}

				if (record == null)
				{
					LogWarning("Record not found. RecordID={0}", recordId);
					// The user goes back only after dismissing the error.
					MessageBox.ShowError(ServiceError.ServerInternalError(), () => Navigator.Back());
					return;
				}

				this.record = record;
				// Proofs are built before the form is chosen, and the single OnPropertyChanged at
				// the end refreshes everything, including the form set straight on the field.
				PopulateProofs();
				// A record that cannot be linked only offers the reminder form.
				this.selectedForm = HasProofs && !HasParameter("ReminderID") ? AddServiceForms.Service : AddServiceForms.Reminder;
				// Only the amount and next due date are copied from an existing reminder;
				// frequency and interval start unset.
				if (this.biller != null && this.biller.Type == BillerType.Reminder)
				{
					this.reminderAmountDue = this.biller.ReminderAmountDue;
					this.reminderDueDate = this.biller.NextReminderDueDate.GetValueOrDefault();
				}
				OnPropertyChanged("");
			});
		}

		protected void PopulateProofs()
		{
			DisposeProofs();
			// Old view models are disposed first. Each new one wraps p.Clone() and the first-run
			// flag, and a new collection replaces the old one, so the view rebinds through the
			// Proofs notification.
			var items = HasProofs ? this.record.Proofs.Select(p => new ProofViewModel(p.Clone(), IsFirstRun)) : Enumerable.Empty<ProofViewModel>();
			this.proofs = new ObservableCollection<ProofViewModel>(items);
			OnPropertyChanged("Proofs");
		}

		private void DisposeProofs()
		{
			if (this.proofs != null)
			{
				foreach (var proof in this.proofs)
				{
					proof.Dispose();
				}
				this.proofs = null;
			}
		}

		#endregion

		#region Service

		/// <summary>
		/// Every proof is validated first; a missing or wrong value keeps the form open with its
		/// error. In input-only mode the values go back to the caller instead of the server.
		/// </summary>
		protected void AddService()
		{
			// Returns early while busy, while the overlay has an operation pending, or before the
			// proofs exist, so a second tap cannot submit twice.
			if (IsBusy || IsOperationPending || this.proofs == null)
			{
				return;
			}

			// Every proof is validated before any check, so each field shows its own message; only
			// visible proofs with errors block the submit.
			foreach (var proof in this.proofs)
			{
				proof.ValidateValue();
			}
			if (this.proofs.Any(p => p.IsVisible && p.HasErrors))
			{
				return;
			}

			// Values keep the order of the record's proofs and include hidden proofs, so each
			// position matches its proof.
			var values = this.proofs.Select(p => p.Value).ToArray();
			if (HasParameter("InputOnly"))
			{
				// The array travels as the single element of the callback's argument array.
				InvokeCallback(new object[] { values });
				Navigator.Back();
				return;
			}

			// Submit runs through DeferActionStart with the pending texts; stage 0 and its text
			// are set after that call returns.
			DeferActionStart(PendingTitle, PendingText, () => Submit(values), TimeSpan.Zero);
			OperationStatusStage = 0;
			OperationStatusText = Strings.SecuritySecuring;
		}

		/// <summary>
		/// A biller that already exists as a service is updated with the new details; anything
		/// else is added, and a suggestion is replaced by the new service.
		/// </summary>
		protected virtual void Submit(string[] values)
		{
			OperationStatusStage = 1;
			OperationStatusText = Strings.SecurityConnecting;

			// An existing service is updated in place, and the same biller object is passed to
			// OnSubmitCompleted; error == null counts as success for analytics.
			if (this.biller != null && !this.biller.Type.IsSuggestion() && this.biller.Type != BillerType.Reminder)
			{
				Analytics.OnUpdateService(this.biller);
				Client.UpdateService(this.biller, values, error =>
				{
					Analytics.OnUpdateServiceCompleted(this.biller, error == null);
					OnSubmitCompleted(this.biller, error);
				});
				return;
			}

			var suggestionId = HasParameter("SuggestionID") ? GetParameter("SuggestionID") : null;
			Analytics.OnAddService(this.record.Id, Category);
			Client.AddService(this.record.Id, values, suggestionId, (biller, error) =>
			{
				Analytics.OnAddServiceCompleted(this.record.Id, Category, error == null);
				OnSubmitCompleted(biller, error);
			});
		}

		private void OnSubmitCompleted(Biller biller, ServiceError error)
		{
			if (IsDisposed)
			{
				return;
			}

			// A missing biller without an error is reported as a server internal error.
			if (error != null || biller == null)
			{
				DeferActionError(error ?? ServiceError.ServerInternalError());
				return;
			}

			// After an add, the server returns a new biller. Example: opened by SuggestionID,
			// this.biller is the suggestion; the handler moves to the returned service, and
			// ServiceId and the sync checks then use it.
			if (this.biller != biller)
			{
				if (this.biller != null)
				{
					this.biller.PropertyChanged -= OnBillerPropertyChanged;
				}
				this.biller = biller;
				this.biller.PropertyChanged += OnBillerPropertyChanged;
			}

			// Credentials are offered once the server has accepted the details, before the sync is
			// followed.
			SaveCredentials();

			OperationStatusStage = 2;
			OperationStatusText = Strings.SecurityFetching;
			Client.MonitorServiceUntilCompleted(biller, status =>
			{
				if (IsDisposed)
				{
					return;
				}
				OnSyncCompleted(status);
			});
		}

		/// <summary>
		/// Wrong or missing details send the user back to the form to try again; any other end of
		/// the sync completes the link.
		/// </summary>
		private void OnSyncCompleted(ActiveSyncStatus status)
		{
			// The outcome is read from the biller's SyncStatus; the status argument only chooses
			// between the timeout text and the completed text.
			switch (this.biller.SyncStatus)
			{
				case SyncStatus.InvalidProofs:
				case SyncStatus.MissingProofs:
					ShowErrorFollowUp(Strings.UpdateServiceProofsInvalidDescription, () =>
					{
						// Clearing IsOperationPending lets AddService's guard pass again, so the
						// user can correct the details and resubmit.
						IsOperationPending = false;
					});
					return;
			}

			// Example: a TimedOut status still completes the link, only with the timeout text
			// instead of CompletedText.
			var text = status == ActiveSyncStatus.TimedOut ? Strings.AddServiceSyncingTimeout : CompletedText;
			DeferActionEnd(CompletedTitle, text, Complete);
		}

		/// <summary>
		/// Where the user goes once the biller is linked depends on how the screen was opened.
		/// </summary>
		protected virtual void Complete()
		{
			// AccountSync openings end the first run or return to the accounts; other openings go
			// back and show the biller's summary popup.
			if (HasParameter("AccountSync"))
			{
				if (IsFirstRun)
				{
					Navigator.CompleteFirstRun();
				}
				else
				{
					Navigator.BackToAccountsOrEntryPoint();
				}
				return;
			}

			Navigator.Back();
			Navigator.ViewServiceSummaryPopup(this.biller, IsFirstRun);
		}

		/// <summary>
		/// The details that linked the biller are offered to the device's password manager.
		/// </summary>
		private void SaveCredentials()
		{
			var url = BillerWebsiteUrl;
			// Nothing is saved without a website URL or while credential management is off.
			if (string.IsNullOrEmpty(url) || !Credentials.IsCredentialManagementEnabled())
			{
				return;
			}

			// Both a username proof and a password proof are needed; the first match of each is
			// used.
			var username = this.proofs.FirstOrDefault(p => p.IsUsername);
			var password = this.proofs.FirstOrDefault(p => p.IsPassword);
			if (username == null || password == null)
			{
				return;
			}

			Analytics.OnSetPasswordLaunched();
			Credentials.SetCredentials(url, new CredentialOptions { Name = BillerName, Username = username.Value, Password = password.Value }, credentials =>
			{
				// Analytics records only whether a credential, a username and a password came
				// back, not their values.
				Analytics.OnSetPasswordCompleted(credentials != null, credentials != null && !string.IsNullOrEmpty(credentials.Username), credentials != null && !string.IsNullOrEmpty(credentials.Password));
			});
		}

		private void AutoFill()
		{
			var url = BillerWebsiteUrl;
			// Proofs are null before the record loads, so there is nothing to fill yet.
			if (string.IsNullOrEmpty(url) || this.proofs == null)
			{
				return;
			}

			Analytics.OnGetPasswordLaunched();
			Credentials.GetCredentials(url, new CredentialOptions { Name = BillerName }, credentials =>
			{
				if (IsDisposed)
				{
					return;
				}

				var hasUsername = credentials != null && !string.IsNullOrEmpty(credentials.Username);
				var hasPassword = credentials != null && !string.IsNullOrEmpty(credentials.Password);
				Analytics.OnGetPasswordCompleted(credentials != null, hasUsername, hasPassword);

				// Only the fields the password manager knows are filled, through the normal
				// setters so they are validated.
				var username = this.proofs.FirstOrDefault(p => p.IsUsername);
				if (hasUsername && username != null)
				{
					username.Value = credentials.Username;
				}
				var password = this.proofs.FirstOrDefault(p => p.IsPassword);
				if (hasPassword && password != null)
				{
					password.Value = credentials.Password;
				}
			});
		}

		#endregion

		#region Reminder

		private void AddReminder()
		{
			if (IsBusy || this.record == null)
			{
				return;
			}

			// Frequency and due date are required and no validation error may remain; the interval
			// is optional.
			if (this.reminderFrequency == null || this.reminderDueDate.IsEmpty() || HasErrors)
			{
				MessageBox.ShowMessage(Strings.AddReminderTitle, Strings.AddReminderDescription);
				return;
			}

			var category = Category;
			var suggestionId = HasParameter("SuggestionID") ? GetParameter("SuggestionID") : null;
			// IsBusy is set before the call and cleared in the callback before the IsDisposed
			// check, so it resets even if the screen has closed.
			IsBusy = true;
			Analytics.OnAddReminder(this.record.Id, category);
			Client.AddReminder(
				this.record.Id, this.record.Name, this.reminderFrequency.Value, this.reminderDueDate, this.reminderAmountDue,
				this.reminderInterval ?? Models.ReminderInterval.LessThanAWeek, category, this.record.WebsiteUrl, suggestionId,
				(reminder, error) =>
				{
					IsBusy = false;
					if (IsDisposed)
					{
						return;
					}

					Analytics.OnAddReminderCompleted(this.record.Id, category, error == null);
					if (error != null)
					{
						MessageBox.ShowError(error);
						return;
					}

					// The navigation away happens from the toast's callback, chosen by whether
					// this is the first run.
					Notifications.ShowNotificationToast(Strings.AddReminderCompletedTitle, Strings.AddReminderCompletedDescription, () =>
					{
						if (IsFirstRun)
						{
							Navigator.BackToFirstRunOrEntryPoint();
						}
						else
						{
							Navigator.BackToBillersOrEntryPoint();
						}
					});
				});
		}

		// The reminder pickers share one flag, so only one is open at a time; both ways out clear
		// it.
		private void ChooseFrequency()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			// The second callback clears the flag without changing the value, so closing the
			// picker keeps the old frequency.
			Navigator.ChooseReminderFrequency(this.reminderFrequency, frequency =>
			{
				ReminderFrequency = frequency;
				this.isPickerVisible = false;
			}, () => this.isPickerVisible = false);
		}

		private void ChooseInterval()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			Navigator.ChooseReminderInterval(this.reminderInterval, interval =>
			{
				ReminderInterval = interval;
				this.isPickerVisible = false;
			}, () => this.isPickerVisible = false);
		}

		private void ChooseNextOccurence()
		{
			if (this.isPickerVisible)
			{
				return;
			}

			this.isPickerVisible = true;
			Navigator.ChooseDate(
				Strings.ReminderNextOccurrence,
				DateTime.Today,
				null,
				DateTime.Today,
				Strings.CalendarToday,
				null,
				null,
				this.reminderDueDate.IsEmpty() ? (DateTime?)null : this.reminderDueDate,
				date =>
				{
					// The date is stored straight in the field, so ReminderDueDateString has to be
					// raised by hand.
					this.reminderDueDate = date;
					this.isPickerVisible = false;
					OnPropertyChanged("ReminderDueDateString");
				},
				() => this.isPickerVisible = false);
		}

		#endregion

		#region Other Actions

		private void Switch()
		{
			// The command checks visibility again, so invoking it while hidden does nothing.
			if (IsSwitchCommandVisible)
			{
				SelectedForm = this.selectedForm == AddServiceForms.Service ? AddServiceForms.Reminder : AddServiceForms.Service;
			}
		}

		private void Cancel()
		{
			if (IsOperationPending)
			{
				return;
			}

			// An abandoned add is counted only when a record loaded and no biller existed, as when
			// the screen opens by record id.
			if (this.record != null && this.biller == null)
			{
				Client.IncrementStatistics(countTotalAddBillerNoAdd: 1);
			}
			InvokeCancelCallback();
			Navigator.Back();
		}

		/// <summary>
		/// Only offered in the first run: the biller stays as it is and the first run moves on.
		/// </summary>
		private void Skip()
		{
			InvokeCancelCallback();
			Navigator.BackToFirstRunOrEntryPoint();
		}

		private void Help()
		{
			Navigator.ViewHelpTopic(new HelpTopic { Id = HelpTopics.AddService });
		}

		private void Security()
		{
			Navigator.ViewHelpTopicPopup(HelpTopics.SecurityOverview);
		}

		private void ResetPassword()
		{
			var url = ResetPasswordUrl;
			if (!string.IsNullOrEmpty(url))
			{
				// Analytics and the statistics counter are updated before the browser is launched.
				Analytics.OnAddBillerResetPassword(true);
				Client.IncrementStatistics(countTotalForgotPassword: 1);
				Navigator.Launch(url);
			}
		}

		private void NewAccount()
		{
			var url = CreateAccountUrl;
			if (!string.IsNullOrEmpty(url))
			{
				Analytics.OnAddBillerNewAccount(true);
				Navigator.Launch(url);
			}
		}

		private void RemoveSuggestion()
		{
			// The command checks visibility again, so it does nothing unless the biller is a
			// suggestion.
			if (!IsRemoveSuggestionCommandVisible)
			{
				return;
			}

			// Removal starts only after the user confirms, and IsBusy is held until the server
			// answers.
			MessageBox.ConfirmDeleteSuggestion(this.biller, () =>
			{
				IsBusy = true;
				Client.RemoveSuggestion(this.biller, error =>
				{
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

					// On success the caller's cancel callback runs before the screen closes.
					InvokeCancelCallback();
					Navigator.Back();
				});
			});
		}

		#endregion

		#region Handlers

		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "DisplayName":
					OnPropertyChanged("BillerName");
					break;
				// A change to Contacts refreshes every binding at once instead of naming each
				// dependent property.
				case "Contacts":
					OnPropertyChanged("");
					break;
			}
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Data changes are passed on, so the image rebinds when the logo's data arrives.
			if (e.PropertyName == "Data")
			{
				OnPropertyChanged("BillerLogo");
			}
		}

		private void OnLargeLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Data")
			{
				OnPropertyChanged("BillerLargeLogo");
			}
		}

		#endregion
	}
}
