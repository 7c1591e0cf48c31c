/*
 * Wraps a FollowUp model so a view can bind to its texts, its input, its profile fields and its
 * account choice, and ends the prompt by running one of the caller's callbacks. Three constructors
 * cover different prompts: plain prompts, prompts whose InputText is checked by a validator, and
 * prompts that offer a list of records to pick from. Setters write straight into the FollowUp.
 * Every change notification raised through this class also raises CanSubmit, which checks the
 * required input for the current FollowUpType. The logo and the subscription account list load
 * lazily through Client callbacks, and disposal detaches the logo handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;
using Dorladex.ViewModels.Billers;
using Dorladex.ViewModels.Services.Bills;

namespace Dorladex.ViewModels
{
	public class FollowUpViewModel : ViewModel
	{
		private readonly FollowUp followUp;
		private readonly Action confirm;
		private readonly Action cancel;
		private readonly Action textAction;
		private readonly Action<RecordViewModel> chooseSearchResult;

		private readonly ICommand commandConfirm;
		private readonly ICommand commandCancel;
		private readonly ICommand commandTextAction;
		private readonly ICommand helpTopicNavigateCommand;
		private readonly ICommand chooseSearchResultCommand;
		private ICommand chooseAccountCommand;

		private bool isCompleted;

		private bool isPickerVisible;

		private Validator<string, string, bool> inputValidator;

		private SubscriptionAccountViewModel[] subscriptionAccounts;
		private SubscriptionAccountViewModel subscriptionAccount;

		private RecordViewModel[] records;

		private Logo logo;
		private bool logoLoading;

		/// <summary>
		/// Chains to the main constructor first so the commands exist, then stores the validator
		/// and runs it once, so an invalid starting InputText reports an error before any edit.
		/// </summary>
		public FollowUpViewModel(FollowUp followUp, Validator<string, string, bool> inputValidator, Action confirm, Action cancel, Action textAction = null)
			: this(followUp, confirm, cancel, textAction)
		{
			this.inputValidator = inputValidator;
			DoValidation();
		}

		/// <summary>
		/// Record-picking form: the outcome goes through chooseSearchResult instead of a confirm
		/// action, and records backs the Records list the view shows.
		/// </summary>
		public FollowUpViewModel(FollowUp followUp, RecordViewModel[] records, Action<RecordViewModel> chooseSearchResult, Action cancel)
			: this(followUp, null, cancel)
		{
			this.records = records;
			this.chooseSearchResult = chooseSearchResult;
		}

		/// <summary>
		/// Accounts are loaded here only when the FollowUp already names an account, so that
		/// SelectedAccount can be matched to that id once loading finishes.
		/// </summary>
		public FollowUpViewModel(FollowUp followUp, Action confirm, Action cancel, Action textAction = null)
		{
			this.followUp = followUp;

			this.cancel = cancel;
			this.confirm = confirm;
			this.textAction = textAction;

			commandCancel = new Command(Cancel);
			commandConfirm = new Command(Confirm);
			commandTextAction = new Command(TextAction);
			chooseAccountCommand = new Command(ChooseAccount);
			chooseSearchResultCommand = new Command<RecordViewModel>(ChooseSearchResult);
			helpTopicNavigateCommand = new Command<string>(HelpTopicNavigate);

			if (!string.IsNullOrWhiteSpace(followUp.AccountId))
			{
				PopulateAccounts();
			}
		}

		#region Commands

		public ICommand CancelCommand
		{
			get { return commandCancel; }
		}

		public ICommand ConfirmCommand
		{
			get { return commandConfirm; }
		}

		public ICommand TextActionCommand
		{
			get { return commandTextAction; }
		}

		public ICommand HelpTopicNavigateCommand
		{
			get { return helpTopicNavigateCommand; }
		}

		#endregion

		public FollowUp FollowUp
		{
			get { return followUp; }
		}

		public FollowUpType Type
		{
			get { return followUp.Type; }
		}

		public Logo Logo
		{
			get
			{
				// Starts at most one load at a time. logoLoading stops repeated getter calls from
				// sending new requests while one is pending, and no load begins after disposal or
				// when there is no LogoId. The getter returns null until the callback assigns the
				// logo.
				if (logo == null && !logoLoading && !IsDisposed && !string.IsNullOrEmpty(followUp.LogoId))
				{
					logoLoading = true;

					// The lambda parameter shadows the field. Assigning Logo goes through the
					// private setter, so the handler is attached and "Logo" is raised for bindings
					// to read again.
					Client.LoadLogo(followUp.LogoId, logo =>
					{
						logoLoading = false;
						Logo = logo;
					});
				}

				return logo;
			}
			private set
			{
				// Moves the PropertyChanged handler from the old logo to the new one, so only the
				// current logo can refresh this view model. Setting null, as OnDisposed does, only
				// detaches the handler.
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

		public string LogoId
		{
			get { return followUp.LogoId; }
		}

		public string Title
		{
			get { return followUp.Title; }
		}

		public string Message
		{
			get { return followUp.Message; }
		}

		public string SecondaryMessage
		{
			get { return followUp.SecondaryMessage; }
		}

		public string ConfirmText
		{
			get { return followUp.ConfirmText; }
		}

		public string CancelText
		{
			get { return followUp.CancelText; }
		}

		public string ActionText
		{
			get { return followUp.ActionText; }
		}

		public string InputPlaceholderText
		{
			get { return followUp.InputPlaceholderText; }
		}

		public int InputMaxLength
		{
			get { return followUp.InputMaxLength; }
		}

		public string InputText
		{
			get { return followUp.InputText; }
			set
			{
				// Validation runs before the change is raised, so the errors are already current
				// when CanSubmit is raised again through OnPropertyChanged.
				if (followUp.InputText != value)
				{
					followUp.InputText = value;

					DoValidation();
					OnPropertyChanged("InputText");
				}
			}
		}

		public string AccountId
		{
			get { return followUp.AccountId; }
			set
			{
				// Writes the id, then picks the matching loaded account. An id that is not in the
				// list sets SelectedAccount to null, which shows the "select account" texts.
				if (AccountId != value)
				{
					followUp.AccountId = value;

					OnPropertyChanged("AccountId");
					SelectedAccount = subscriptionAccounts.FirstOrDefault(a => a.AccountId == value);
				}
			}
		}

		public ProfileFields ProfileFields
		{
			get { return followUp.ProfileFields; }
		}

		public int ProfileBirthYear
		{
			get { return followUp.Profile.BirthYear; }
			set 
			{ 
				if (ProfileBirthYear != value)
				{
					followUp.Profile.BirthYear = value;

					// Errors are recorded under the property name, so they attach to this field;
					// CanSubmit reads them through HasErrors.
					Validate("ProfileBirthYear", value, User.IsBirthYearValid);
					OnPropertyChanged("ProfileBirthYear");
				}
			}
		}

		public string ProfileName
		{
			get { return followUp.Profile.Name; }
			set 
			{ 
				if (ProfileName != value)
				{
					followUp.Profile.Name = value;

					Validate("ProfileName", value, User.IsNameValid);
					OnPropertyChanged("ProfileName");
				}
			}
		}

		/// <summary>
		/// First and last name have no validation of their own; Confirm joins them into
		/// ProfileName, which is validated.
		/// </summary>
		public string ProfileFirstName
		{
			get { return followUp.ProfileFirstName; }
			set 
			{ 
				if (followUp.ProfileFirstName != value)
				{
					followUp.ProfileFirstName = value;

					OnPropertyChanged("ProfileFirstName");
				}
			}
		}

		public string ProfileLastName
		{
			get { return followUp.ProfileLastName; }
			set 
			{ 
				if (followUp.ProfileLastName != value)
				{
					followUp.ProfileLastName = value;

					OnPropertyChanged("ProfileLastName");
				}
			}
		}

		public int ProfileNameMaxLength
		{
			get { return User.MaxNameLength; }
		}

		public string ProfileSocialSecurityNumber
		{
			get { return followUp.Profile.SocialSecurityNumber; }
			set 
			{ 
				if (followUp.Profile.SocialSecurityNumber != value)
				{
					followUp.Profile.SocialSecurityNumber = value;

					Validate("ProfileSocialSecurityNumber", value, User.IsSocialSecurityNumberValid);
					OnPropertyChanged("ProfileSocialSecurityNumber");
				}
			}
		}

		public int ProfileSocialSecurityNumberMaxLength
		{
			get { return User.MaxSocialSecurityNumberLength; }
		}

		public SubscriptionAccountViewModel SelectedAccount 
		{
			get { return subscriptionAccount; }
			set
			{
				// Raises the derived title and details rather than "SelectedAccount" itself, and
				// each of these also raises CanSubmit again.
				if (subscriptionAccount != value)
				{
					subscriptionAccount = value;

					OnPropertyChanged("SelectedAccountTitle");
					OnPropertyChanged("SelectedAccountDetails");
				}
			}
		}

		public string SelectedAccountTitle
		{
			get { return subscriptionAccount != null ? subscriptionAccount.Title : Strings.PayBillSelectAccount; }
		}

		public string SelectedAccountDetails
		{
			get { return subscriptionAccount != null ? subscriptionAccount.Details : Strings.PayBillSelectAccountDescription; }
		}

		public bool CanSubmit
		{
			get
			{
				// The shared state is checked first: busy, disposed or any validation error blocks
				// submission for every type.
				if (IsBusy || IsDisposed || HasErrors)
				{
					return false;
				}

				switch (followUp.Type)
				{
					// Phone and email prompts only need non-empty input; any format check happens
					// through the validator, whose errors are counted by HasErrors.
					case FollowUpType.TextPhoneNumber:
					case FollowUpType.EmailAddress:
						return !string.IsNullOrEmpty(followUp.InputText);

					// Each flagged field must be filled, and the birth year must be positive. For
					// example, with Name|BirthYear flagged and BirthYear 0, the result is false
					// even when a name is present. Types not listed here fall through to true.
					case FollowUpType.ProfileInformation:

						ProfileFields fields = followUp.ProfileFields;

						if (fields.HasFlag(ProfileFields.BirthYear) && followUp.Profile.BirthYear <= 0)
						{
							return false;
						}

						if (fields.HasFlag(ProfileFields.Name) && string.IsNullOrEmpty(followUp.Profile.Name))
						{
							return false;
						}

						if (fields.HasFlag(ProfileFields.NameFirst) && string.IsNullOrEmpty(followUp.ProfileFirstName))
						{
							return false;
						}

						if (fields.HasFlag(ProfileFields.NameLast) && string.IsNullOrEmpty(followUp.ProfileLastName))
						{
							return false;
						}

						string error;

						// The social security number is checked again with its rule, and the error
						// text is discarded.
						if (fields.HasFlag(ProfileFields.SocialSecurityNumber) && !User.IsSocialSecurityNumberValid(followUp.Profile.SocialSecurityNumber, out error))
						{
							return false;
						}

						break;
				}

				return true;		
			}
		}

		public bool IsCompleted
		{
			get { return isCompleted; }
			private set
			{
				if (isCompleted != value)
				{
					isCompleted = value;

					OnPropertyChanged("IsCompleted");
				}
			}
		}

		public RecordViewModel[] Records
		{
			get { return records; }
		}

		/// <summary>
		/// Each completion command sets IsCompleted before running its callback, so listeners see
		/// the prompt as finished before the caller's action runs.
		/// </summary>
		private void Cancel()
		{
			IsCompleted = true;
			cancel();
		}

		private void Confirm()
		{
			// When both parts are present, " Ana " and "Lee" become "Ana Lee". The ProfileName
			// setter then runs name validation. Otherwise ProfileName is left as it is.
			if (!string.IsNullOrEmpty(ProfileFirstName) && !string.IsNullOrEmpty(ProfileLastName))
			{
				ProfileName = string.Join(" ", ProfileFirstName.Trim(), ProfileLastName.Trim());
			}

			IsCompleted = true;
			confirm();
		}

		private void TextAction()
		{
			IsCompleted = true;
			textAction();
		}

		private void HelpTopicNavigate(string path)
		{
			// Paths starting with "/support" open the support tree at the FollowUp's TopicId
			// instead of the path itself. Any other path goes to the navigator as a URI.
			if (path.StartsWith("/support"))
			{
				Navigator.ViewSupportTree(new HelpTopic() { Id = followUp.TopicId });
				return;
			}

			Navigator.ViewNavigationUri(path, false);
		}

		public ICommand ChooseSearchResultCommand
		{
			get { return chooseSearchResultCommand; }
		}

		private void ChooseSearchResult(RecordViewModel recordViewModel)
		{
			IsCompleted = true;
			chooseSearchResult(recordViewModel);
		}

		public ICommand ChooseAccountCommand
		{
			get { return chooseAccountCommand; }
		}

		private void ChooseAccount()
		{
			// isPickerVisible prevents a second picker from opening while one is shown; both the
			// choose callback and the cancel callback clear it.
			if (isPickerVisible)
			{
				return;
			}

			isPickerVisible = true;

			Navigator.ChooseSubscriptionAccount(subscriptionAccount?.Account, account =>
			{
				// Clearing the cached list makes PopulateAccounts reload instead of returning
				// early. The id is written straight to the FollowUp, so the reload callback, which
				// matches on AccountId, selects the chosen account.
				subscriptionAccounts = null;
				followUp.AccountId = account.Id;
				OnPropertyChanged("AccountId");
				PopulateAccounts();

				var selected = subscriptionAccounts?.FirstOrDefault(a => a.AccountId == account.Id);

				if (selected != null)
				{
					AccountId = selected.AccountId;
				}

				isPickerVisible = false;
			},
			() =>
			{
				// Cancelled
				isPickerVisible = false;
			});
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// Submission depends on nearly every field, so each change notification also raises
			// CanSubmit, and a bound view reads it again after every edit.
			base.OnPropertyChanged("CanSubmit");
		}

		protected override void OnDisposed()
		{
			// Setting Logo to null detaches OnLogoPropertyChanged from the loaded logo.
			Logo = null;
			base.OnDisposed();
		}

		private void DoValidation()
		{
			// Only the validating constructor sets inputValidator; the other forms skip input
			// checks.
			if (inputValidator != null)
			{
				Validate("InputText", InputText, inputValidator);
			}
		}

		private void PopulateAccounts()
		{
			// A non-null list means the accounts are already loaded; ChooseAccount clears it to
			// force a reload.
			if (subscriptionAccounts != null)
			{
				return;
			}

			Client.LoadAccounts(error =>
			{
				// The callback can arrive after disposal and is ignored then. The error argument
				// is not inspected; the list is built from Client.Accounts as it stands.
				if (IsDisposed)
				{
					return;
				}

				var settings = Client.Settings;

				// Hidden accounts are excluded, so an AccountId that points to a hidden account
				// leaves SelectedAccount null.
				var items = 
					from account in Client.Accounts
					where account.Status != AccountStatus.Hidden
					select new SubscriptionAccountViewModel(account);

				subscriptionAccounts = items.ToArray();

				// Matches the current AccountId, which ChooseAccount may have changed while the
				// load was running.
				string selectedAccountId = AccountId;

				SelectedAccount = subscriptionAccounts.FirstOrDefault(a => a.AccountId == selectedAccountId);
			});
		}

		private void OnLogoPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Only "Data" changes are forwarded; raising "Logo" again refreshes the image
				// binding once the logo's data arrives.
				case "Data":
					OnPropertyChanged("Logo");
					break;
			}
		}
	}
}
