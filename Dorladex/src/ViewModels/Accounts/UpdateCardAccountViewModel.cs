/*
 * Drives a form for re-entering a card account's details: card number, cardholder, security code,
 * expiration, owner type and, for partial accounts, a billing address. It loads all accounts and
 * then the target account. For a partial account it prefills the address and builds a list of
 * existing accounts it can be linked to instead. Each setter validates its field. The
 * OnPropertyChanged override re-raises CanSubmit on every notification, so the submit state
 * follows every edit. Submitting may first require sign-up, then sends one of two update calls. In
 * the pay-bill flow, closing reports the resulting account or a cancel through callbacks.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Data;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Accounts
{
	public class UpdateCardAccountViewModel : FollowUpCapableViewModel
	{
		private readonly ICommand updateCommand;
		private readonly ICommand chooseOwnerTypeCommand;
		private readonly ICommand selectAccountCommand;
		private readonly ICommand helpLinkCommand;
		private readonly ICommand chooseStateCommand;
		private readonly ICommand securityCommand;
		private readonly ICommand cancelCommand;
		private Account account;
		private string cardNumber;
		private string cardholdersName;
		private string securityCode;
		private string securityCodeConfirm;
		private string expirationDate;
		private string address1;
		private string address2;
		private string city;
		private State state;
		private string zipCode;
		private AccountOwnerType ownerType;
		/// <summary>
		/// Set once at load when the account was Partial. OnSaved reads this flag instead of the
		/// current status.
		/// </summary>
		private bool partialUpdate;
		/// <summary>
		/// Created only for partial accounts, so HasLinkableAccounts is false and TitleAccounts is
		/// null otherwise.
		/// </summary>
		private FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel> accounts;

		public UpdateCardAccountViewModel()
		{
			this.cancelCommand = new Command(this.Cancel);
			this.chooseOwnerTypeCommand = new Command(this.ChooseOwnerType);
			this.chooseStateCommand = new Command(this.ChooseState);
			this.helpLinkCommand = new Command(this.HelpLink);
			this.updateCommand = new Command(this.Update);
			this.selectAccountCommand = new Command<AddAccountSyncChoiceAccountViewModel>(this.SelectAccount);
			this.securityCommand = new Command(this.Security);
		}

		public ICommand CancelCommand { get { return this.cancelCommand; } }
		public ICommand HelpLinkCommand { get { return this.helpLinkCommand; } }
		public ICommand UpdateCommand { get { return this.updateCommand; } }
		public ICommand SelectAccountCommand { get { return this.selectAccountCommand; } }
		public ICommand ChooseOwnerTypeCommand { get { return this.chooseOwnerTypeCommand; } }
		/// <summary>
		/// Reads the account's stored owner type, not the edited field, so picking an owner type
		/// here does not hide the command.
		/// </summary>
		public bool IsChooseOwnerTypeCommandVisible { get { return this.account != null && this.account.OwnerType == AccountOwnerType.Unspecified; } }
		public ICommand ChooseStateCommand { get { return this.chooseStateCommand; } }
		public ICommand SecurityCommand { get { return this.securityCommand; } }

		public int MaxCardNumberLength { get { return Account.MaxCardNumberLength; } }
		public int MaxCardholdersNameLength { get { return Account.MaxCardholdersNameLength; } }
		public int MaxAddress1Length { get { return Account.MaxAddress1Length; } }
		public int MaxAddress2Length { get { return Account.MaxAddress2Length; } }
		public int MaxCityLength { get { return Account.MaxCityLength; } }
		public int MaxZipCodeLength { get { return Account.MaxZipCodeLength; } }

		/// <summary>
		/// Example: Name "Visa", BalanceName "Rewards", BalanceNickname "Mine" gives "Visa (Rewards
		/// - Mine)". The nickname appears only together with a balance name. The result is placed
		/// in one of four format strings, chosen by linkable partial status and the pay-bill flow.
		/// </summary>
		public string Description
		{
			get
			{
				if (this.account != null)
				{
					string description = this.account.Name;
					if (!string.IsNullOrEmpty(this.account.BalanceName))
					{
						description += " (";
						description += this.account.BalanceName;
						if (!string.IsNullOrEmpty(this.account.BalanceNickname))
						{
							description += " - ";
							description += this.account.BalanceNickname;
						}
						description += ")";
					}

					if (this.account.Status == AccountStatus.Partial && this.HasLinkableAccounts)
					{
						if (this.IsPayBillFlow)
						{
							return string.Format(Strings.UpdateCardAccountLinkablePayBillDescription, description);
						}

						return string.Format(Strings.UpdateCardAccountLinkableDescription, description);
					}

					if (this.IsPayBillFlow)
					{
						return string.Format(Strings.UpdateCardAccountPayBillDescription, description);
					}

					return string.Format(Strings.UpdateCardAccountDescription, description);	
				}

				return null;
			}
		}

		public bool IsInvalid { get { return this.account != null && this.account.Status == AccountStatus.Invalid; } }
		public bool IsRenamed { get { return this.account != null && this.account.Status == AccountStatus.Renamed; } }
		public bool IsPartial { get { return this.account != null && this.account.Status == AccountStatus.Partial; } }
		public bool IsInvalidOrPartialOrRenamed { get { return this.IsInvalid || this.IsPartial || this.IsRenamed; } }

		public AccountOwnerType OwnerType
		{
			get 
			{
				return this.ownerType;
			}

			set
			{
				if (this.ownerType != value)
				{
					this.ownerType = value;
					this.OnPropertyChanged("OwnerType");
				}
			}
		}

		public string CardNumber
		{
			get { return this.cardNumber; }
			set
			{
				if (this.cardNumber != value)
				{
					this.cardNumber = value;
					// The subtype-aware validator is used here, so a well-formed number of the
					// wrong card type is still rejected.
					this.Validate(
						"CardNumber",
						value,
						(string c, out string m) =>
						{
							return this.IsCardNumberValid(c, out m);
						});

					// Do not permit a valid card number to be saved with an invalid security
					// code or an invalid security code to be saved with a valid card number.
					string message;
					if (Account.IsCardNumberValid(value, out message) && Account.IsSecurityCodeValid(this.securityCode, out message))
					{
						this.Validate(
							"SecurityCode",
							this.securityCode,
							(string c, out string m) =>
							{
								return this.IsSecurityCodeValid(c, out m);
							});
					}
					this.OnPropertyChanged("CardNumber");
					// TermsOfService shows the last four characters of a valid card number, so it
					// changes with this field.
					this.OnPropertyChanged("TermsOfService");
				}
			}
		}

		public string CardholdersName
		{
			get { return this.cardholdersName; }
			set
			{
				if (this.cardholdersName != value)
				{
					this.cardholdersName = value;
					this.Validate("CardholdersName", value, Account.IsCardholdersNameValid);
					this.OnPropertyChanged("CardholdersName");
				}
			}
		}

		public int SecurityCodeMaxLength
		{
			get
			{
				// Returns 0 until the account has loaded.
				if (this.account != null)
					return Account.GetSecurityCodeMaxLength(this.account.Subtype);
				return 0;
			}
		}

		public string SecurityCode
		{
			get { return this.securityCode; }
			set
			{
				if (this.securityCode != value)
				{
					this.securityCode = value;
					this.Validate
					(
						"SecurityCode",
						value,
						(string c, out string m) =>
						{
							return this.IsSecurityCodeValid(c, out m);
						}
					);
					
					// Runs after this field's own validation so that the confirm field's mismatch
					// error reflects the new code.
					this.ValidateSecurityCodes();
					this.OnPropertyChanged("SecurityCode");
				}
			}
		}

		public string SecurityCodeConfirm
		{
			get { return this.securityCodeConfirm; }
			set
			{
				if (this.securityCodeConfirm != value)
				{
					this.securityCodeConfirm = value;
					this.Validate
					(
						"SecurityCodeConfirm",
						value,
						(string c, out string m) =>
						{
							return this.IsSecurityCodeValid(c, out m);
						}
					);
					this.ValidateSecurityCodes();
					this.OnPropertyChanged("SecurityCodeConfirm");
				}
			}
		}

		public string ExpirationDate
		{
			get { return this.expirationDate; }
			set
			{
				if (this.expirationDate != value)
				{
					this.expirationDate = value;
					this.Validate("ExpirationDate", value, Dorladex.Models.ExpirationDate.IsExpirationDateValid);
					this.OnPropertyChanged("ExpirationDate");
				}
			}
		}

		public string Address1
		{
			get { return this.address1; }
			set
			{
				if (this.address1 != value)
				{
					this.address1 = value;
					this.Validate("Address1", value, Account.IsAddress1Valid);
					this.OnPropertyChanged("Address1");
				}
			}
		}

		public string Address2
		{
			get { return this.address2; }
			set
			{
				if (this.address2 != value)
				{
					this.address2 = value;
					this.Validate("Address2", value, Account.IsAddress2Valid);
					this.OnPropertyChanged("Address2");
				}
			}
		}

		public string City
		{
			get { return this.city; }
			set
			{
				if (this.city != value)
				{
					this.city = value;
					this.Validate("City", value, Account.IsCityValid);
					this.OnPropertyChanged("City");
				}
			}
		}

		/// <summary>
		/// Has no validator; CanSubmit requires a non-null state only for partial accounts.
		/// </summary>
		public State State
		{
			get { return this.state; }
			set
			{
				if (this.state != value)
				{
					this.state = value;
					this.OnPropertyChanged("State");
				}
			}
		}

		public string ZipCode
		{
			get { return this.zipCode; }
			set
			{
				if (this.zipCode != value)
				{
					this.zipCode = value;
					this.Validate("ZipCode", value, Account.IsZipCodeValid);
					this.OnPropertyChanged("ZipCode");
				}
			}
		}

		/// <summary>
		/// The checks run in order. Card number and cardholder are required only for invalid,
		/// partial or renamed accounts. Security code, its confirmation and expiration are always
		/// required. The address fields other than Address2 are required only for partial accounts.
		/// </summary>
		public bool CanSubmit
		{
			get
			{
				if (this.account == null || this.IsBusy || this.HasErrors || this.IsDisposed)
				{
					return false;
				}

				if (this.ownerType == AccountOwnerType.Unspecified)
				{
					return false;
				}

				if (this.IsInvalid || this.IsPartial || this.IsRenamed)
				{
					if (string.IsNullOrEmpty(this.cardNumber) || string.IsNullOrEmpty(this.cardholdersName))
					{
						return false;
					}
				}

				if (string.IsNullOrEmpty(this.securityCode) || string.IsNullOrEmpty(this.securityCodeConfirm) || string.IsNullOrEmpty(this.expirationDate))
				{
					return false;
				}

				if (this.IsPartial)
				{
					if (string.IsNullOrEmpty(this.address1) || string.IsNullOrEmpty(this.city) || string.IsNullOrEmpty(this.zipCode) || this.state == null)
					{
						return false;
					}
				}

				return true;
			}
		}

		public bool IsReady
		{
			get
			{
				return this.account != null && this.account.Detailed;
			}
		}

		public bool HasLinkableAccounts
		{
			get
			{
				return this.accounts != null && this.accounts.Count > 0;
			}
		}

		public ObservableCollection<AddAccountSyncChoiceAccountViewModel> Accounts
		{
			get { return this.accounts; }
		}

		public string TitleAccounts
		{
			get
			{
				if (this.accounts != null)
				{
					return this.accounts.Count == 1 ? Strings.UpdateBankCardAccountExisting : Strings.UpdateBankCardAccountExistingMultiple;
				}
				return null;
			}
		}

		public string TitleNew
		{
			get
			{
				return Strings.UpdateBankCardAccountNew;
			}
		}

		private bool IsPayBillFlow
		{
			get
			{
				// Both the parameter's presence and a true value are needed.
				return this.HasParameter("PayBill") && this.GetParameterAsBoolean("PayBill");
			}
		}

		public string TermsOfService
		{
			get
			{
				string cardType = null;
				var last4 = string.Empty;
				// The out value named cardType receives the validation message and is not used.
				// For an invalid number the format gets an empty string instead of the "ending in"
				// text.
				if (Account.IsCardNumberValid(this.cardNumber, out cardType))
				{
					last4 = string.Format(Strings.EndingIn, this.cardNumber.Substring(this.cardNumber.Length - 4));
				}

				return string.Format(Strings.UpdateCardAccountTermsOfSevice, last4);
			}
		}

		protected override void OnInitialized()
		{
			this.Populate();
			base.OnInitialized();
		}

		protected override void OnWillBeDisposed()
		{
			// In the pay-bill flow, leaving the view also reports a cancel to the caller.
			if (this.IsPayBillFlow)
			{
				this.InvokeCancelCallback();
			}
		}

		protected override void OnDisposed()
		{
			this.account = null;
			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			// Every notification, including the all-properties one, also raises CanSubmit. Calling
			// base here keeps the extra notification from recursing.
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		#region Methods

		/// <summary>
		/// Loads happen in two stages. Loading all accounts first fills Client.Accounts, which the
		/// address fallback and the linkable list read. Only then is the target account loaded.
		/// Each callback clears IsBusy before its disposal check. Failures show an error and close
		/// the view; a null account is reported as a server internal error.
		/// </summary>
		private void Populate()
		{
			var accountId = this.GetParameter("AccountID");
			this.IsBusy = true;
			Client.LoadAccounts(
				error =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;

					if (error != null)
					{
						this.MessageBox.ShowError(
							error, 
							() =>
							{
								this.Close();
							});
						return;
					}

					this.IsBusy = true;
					this.Client.LoadAccount(
						accountId,
						account =>
						{
							this.IsBusy = false;
							if (this.IsDisposed)
								return;

							if (account == null)
							{
								this.MessageBox.ShowError(
									ServiceError.ServerInternalError(), 
									() =>
									{
										this.Close();
									});
								return;
							}

							var settings = this.Client.Settings;
							this.account = account;
							// Fields are assigned directly, bypassing the setters. Prefilled
							// values are therefore not validated, and a single notification for
							// all properties is raised at the end.
							this.ownerType = account.OwnerType;
							if (this.account.Status == AccountStatus.Partial)
							{
								this.partialUpdate = true;

								// The address comes from the first available source: the user
								// profile if specified, else the first non-partial account, else
								// the city, zip and state from settings.
								var profile = settings.Profile;
								if (profile.IsSpecified())
								{
									this.address1 = profile.Address1;
									this.address2 = profile.Address2;
									this.city = profile.City;
									this.state = State.FromAbbreviation(profile.State);
									this.zipCode = profile.ZipCode;
								}
								else
								{
									var linkedAccount = this.Client.Accounts.FirstOrDefault(a => a.Status != AccountStatus.Partial);
									if (linkedAccount != null)
									{
										this.address1 = linkedAccount.Address1;
										this.address2 = linkedAccount.Address2;
										this.city = linkedAccount.City;
										this.state = State.FromAbbreviation(linkedAccount.State);
										this.zipCode = linkedAccount.ZipCode;
									}
									else
									{
										this.city = settings.City;
										this.zipCode = settings.ZipCode;
										if (settings.State != null)
										{
											this.state = State.FromAbbreviation(settings.State);
										}
									}
								}

								// Lists the accounts from Client.Accounts for which CanLink with
								// the account being updated is true. Each is wrapped in a row view
								// model for SelectAccount.
								this.accounts = new FilteredProjectedObservableCollection<Account, AddAccountSyncChoiceAccountViewModel>(
									this.Client.Accounts,
									a =>
									{
										return a.CanLink(this.account);
									},
									a =>
									{
										return new AddAccountSyncChoiceAccountViewModel(a);
									});
							}
							this.OnPropertyChanged(string.Empty);
						});
				});
		}

		/// <summary>
		/// This needs the account to be loaded. Universal accounts check the code against the card
		/// number currently typed if that number is valid, otherwise with the generic check. Other
		/// subtypes check by subtype.
		/// </summary>
		private bool IsSecurityCodeValid(string value, out string message)
		{
			var subtype = this.account.Subtype;
			if (subtype == AccountSubtype.Universal)
			{
				// If the currently entered card number is valid, as opposed to the most recently saved
				// card number, then use it for security code validation purposes.
				string m;
				if (Account.IsCardNumberValid(this.cardNumber, out m))
				{
					return Account.IsSecurityCodeValid(value, this.cardNumber, out message);
				}
				else
				{
					return Account.IsSecurityCodeValid(value, out message);
				}
			}
			return Account.IsSecurityCodeValid(value, subtype, out message);
		}

		/// <summary>
		/// Format failures keep the message from the format check. A well-formed number must also
		/// match the subtype: PrepaidCard accepts currency or credit cards, and Universal accepts
		/// all four types. Any subtype not listed leaves valid false and yields the wrong-type
		/// message.
		/// </summary>
		private bool IsCardNumberValid(string value, out string message)
		{
			if (Account.IsCardNumberValid(value, out message))
			{
				// Verify that the card number specified corresponds to the subtype
				var type = Dorladex.Models.CardNumber.Parse(value).Type;
				var valid = false;
				switch (this.account.Subtype)
				{
					case AccountSubtype.GiftCard:
						valid = type == CardType.GiftCard;
						break;
					case AccountSubtype.DebitCard:
						valid = type == CardType.DebitCard;
						break;
					case AccountSubtype.CreditCard:
						valid = type == CardType.CreditCard;
						break;
					case AccountSubtype.CurrencyCard:
						valid = type == CardType.CurrencyCard;
						break;
					case AccountSubtype.PrepaidCard:
						valid = type == CardType.CurrencyCard || type == CardType.CreditCard;
						break;
					case AccountSubtype.Universal:
						valid = type == CardType.GiftCard || type == CardType.DebitCard || type == CardType.CreditCard || type == CardType.CurrencyCard;
						break;
				}

				if (!valid)
				{
					message = string.Format(Strings.CardNumberInvalidType, this.account.Subtype.GetDisplayNameForSentence(this.account.FundingType));
					return false;
				}

				return true;
			}

			return false;
		}

		private void Cancel()
		{
			this.Close();
		}

		/// <summary>
		/// The pay-bill caller gets the account, or a cancel when none is given. Navigation back
		/// happens in every case.
		/// </summary>
		private void Close(Account account = null)
		{
			if (this.IsPayBillFlow)
			{
				if (account == null)
				{
					this.InvokeCancelCallback();
				}
				else
				{
					this.InvokeCallback(account);
				}
			}
			this.Navigator.Back();
		}

		private void Update()
		{
			// Do not allow more than one update request at a time in order
			// to avoid a race condition in OnSaved().
			if (this.IsOperationPending)
				return;

			var settings = this.Client.Settings;
			if (settings.AddAccountRegistrationRequired && !settings.IsRegistered) 
			{
				// When registration is required and missing, UpdateAccount runs as the sign-up
				// continuation.
				this.Navigator.SignUp(
					Strings.UpdateCardAccountRegistrationDescription, 
					false,
				    this.UpdateAccount);
			}
			else
			{
				this.UpdateAccount();
			}
		}

		private void UpdateAccount()
		{
			// Runs inside a deferred action with a pending message. OnSaved finishes it through
			// DeferActionEnd or DeferActionError.
			this.DeferActionStart(
				Strings.UpdateCardAccountPendingDescription,
				delegate
				{
					var expirationDate = Dorladex.Models.ExpirationDate.Parse(this.expirationDate);
					if (this.IsPartial)
					{
						// The partial path also sends the address. CanSubmit has required a
						// non-null state for partial accounts, which this call uses.
						this.Client.UpdatePartialCardAccount(
							this.account, 
							this.ownerType,
							this.cardNumber, 
							this.cardholdersName, 
							this.securityCode, 
							expirationDate.GetDateTime(), 
							this.address1, 
							this.address2, 
							this.city, 
							this.state.Abbreviation, 
							this.zipCode, 
							this.OnSaved);
					}
					else
					{
						this.Client.UpdateCardAccount(this.account, ownerType, this.cardNumber, this.cardholdersName, this.securityCode, expirationDate.GetDateTime(), this.OnSaved);
					}
				});
		}

		/// <summary>
		/// Runs after the user confirms the link. The IsBusy guard drops a second confirmation
		/// while a link is in flight. On success the pay-bill flow closes at once; otherwise a
		/// toast is shown and closing waits for the toast's action.
		/// </summary>
		private void SelectAccount(AddAccountSyncChoiceAccountViewModel model)
		{
			this.MessageBox.ConfirmLinkAccounts(
				this.account,
				model.Account,
				delegate
				{
					if (this.IsBusy)
						return;

					this.IsBusy = true;
					model.IsBusy = true;

					this.Client.LinkAccounts(
						model.Account,
						this.account,
						error =>
						{
							// IsBusy is cleared before the disposal check; the row's busy flag is
							// cleared only if the view is still alive.
							this.IsBusy = false;
							if (this.IsDisposed)
								return;

							model.IsBusy = false;

							if (error != null)
							{
								this.MessageBox.ShowError(error);
								return;
							}

							if (this.IsPayBillFlow)
							{
								this.Close(model.Account);
								return;
							}

							var message = string.Format(Strings.AccountUpdatedDescriptionFormat, this.account.DisplayName);
							this.Notifications.ShowNotificationToast(Strings.AccountUpdated, message, () =>
							{
								this.Close(model.Account);
							});
						});
				});
		}

		/// <summary>
		/// A failed update ends the deferred action with the error. On success, if the add-account
		/// screen has not been marked viewed, settings are updated first. The callback then runs
		/// whatever that update returns.
		/// </summary>
		private void OnSaved(ServiceError error)
		{
			if (this.IsDisposed)
				return;

			if (error != null)
			{
				this.DeferActionError(error);
				return;
			}

			Action callback = delegate()
			{
				// Checked again because the callback can run after the asynchronous settings
				// update.
				if (this.IsDisposed)
					return;

				if (this.partialUpdate)
				{
					// Add-account analytics fire only when the account was Partial at load.
					this.Analytics.OnAddAccountCompleted(this.account);
				}
				var message = string.Format(Strings.AccountUpdatedDescriptionFormat, this.account.DisplayName);
				this.DeferActionEnd(
					message,
					delegate
					{
						this.Close(this.account);
					});
			};

			if (!this.Client.Settings.AddAccountViewed)
			{
				this.Client.UpdateSettings(addAccountViewed: true,
                    callback: delegate(ServiceError e)
                    {
                        callback();
                    });
			}
			else
			{
				callback();
			}
		}

		private void HelpLink()
		{
			var topic = new HelpTopic() { Id = "7bbb762915a842248b31f9013a5b161c" };
			this.Navigator.ViewHelpTopic(topic);
		}

		private void ChooseState()
		{
			this.Navigator.ChooseState(this.state, state =>
				{
					// Goes through the setter so the change is notified and CanSubmit
					// re-evaluated.
					this.State = state;
				});
		}

		private void ChooseOwnerType()
		{
			this.Navigator.ChooseCardAccountOwnerType(this.ownerType, (ownerType) =>
				{
					this.OwnerType = ownerType;
				});
		}

		private void Security()
		{
			this.Navigator.ViewSecurity();
		}

		/// <summary>
		/// If the confirm value fails the generic security-code check, this returns and leaves that
		/// field's existing errors alone. Otherwise it clears them, then adds a mismatch error when
		/// both codes are non-empty and differ, such as "1234" and "1243".
		/// </summary>
		private void ValidateSecurityCodes()
		{
			string message;
			if (!Account.IsSecurityCodeValid(this.securityCodeConfirm, out message))
			{
				return;
			}

			this.ClearErrors("SecurityCodeConfirm");

			if (!string.IsNullOrEmpty(this.securityCode) && !string.IsNullOrEmpty(this.securityCodeConfirm))
			{
				if (!string.Equals(this.securityCode, this.securityCodeConfirm))
				{
					this.AddError("SecurityCodeConfirm", Strings.SecurityCodeMismatch);
				}
			}
		}

		#endregion
	}
}
