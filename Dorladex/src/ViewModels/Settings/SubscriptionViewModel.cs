/*
 * Backs a subscription settings screen. It reads subscription state from the client's settings and
 * offers the non-deleted accounts as choices for the paying account. It exposes display text,
 * visibility flags and commands to enroll, cancel, change the paying account, switch between
 * monthly and yearly billing, view help and pay a bill. OnInitialized must run first: it captures
 * the settings, hooks change events and starts the asynchronous account load that restores the
 * stored selection. Any change to the settings, the account collection or the selected account
 * raises a notification for all properties, so the computed getters below are re-read rather than
 * cached.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.ViewModels.Services.Bills;
using Dorladex.Models;
using Dorladex.Models.Core;
using Dorladex.Analytics;
using Dorladex.ViewModels.Notifications;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Settings
{
    public partial class SubscriptionViewModel: ViewModel
    {
        /// <summary>
        /// Each constant holds the name of the public property with the same suffix.
        /// </summary>
        public const string PropertyAmountTitle = "AmountTitle";
        public const string PropertyCanSubscribeYearly = "CanSubscribeYearly";
        public const string PropertyChangeDurationText = "ChangeDurationText";
        public const string PropertyDueDateSubtitle = "DueDateSubtitle";
        public const string PropertyDueDateTitle = "DueDateTitle";
        public const string PropertyDueDateVisible = "DueDateVisible";
        public const string PropertyIsSubscribeVisible = "IsSubscribeVisible";
        public const string PropertySelectedAccountDetails = "SelectedAccountDetails";
        public const string PropertySelectedAccountTitle = "SelectedAccountTitle";
        public const string PropertySubscriptionCommandTitle = "SubscriptionCommandTitle";
        public const string PropertySubscriptionStatusTitle = "SubscriptionStatusTitle";

        private ICommand changeAccountCommand;
        private ICommand changeSubscriptionCommand;
        private readonly ICommand viewSubscriptionCommand;
		private readonly ICommand changeDurationCommand;
        private readonly ICommand payBillCommand;
        /// <summary>
        /// Null until LoadAccounts reports back, and reset to null on dispose and whenever the
        /// client's account collection changes; PopulateAccounts only loads while it is null.
        /// </summary>
        private SubscriptionAccountViewModel[] accounts;
        private SubscriptionAccountViewModel selectedAccount;
        private Models.Settings settings;
        /// <summary>
        /// Set while the account picker is open so a repeated ChangeAccountCommand does not open a
        /// second picker; cleared by either picker callback.
        /// </summary>
        private bool isPickerVisible;
        /// <summary>
        /// Set from the point a subscribe or cancel callback starts its client call until that call
        /// reports back; Subscribe and Unsubscribe return at once while it is set.
        /// </summary>
        private bool isOperationPending;
        /// <summary>
        /// Billing period chosen on this screen: copied from settings on initialization, flipped by
        /// ChangeDuration, and passed to EnrollSubscription.
        /// </summary>
        private SubscriptionLength subscriptionLength;

        /// <summary>
        /// Each command wraps one private method from the Private region.
        /// </summary>
        public SubscriptionViewModel()
        {
            changeAccountCommand = new Command(ChooseAccount);
            changeSubscriptionCommand = new Command(ChangeSubscription);
            viewSubscriptionCommand = new Command(ViewSubscription);
			changeDurationCommand = new Command(ChangeDuration);
            payBillCommand = new Command(PayBill);
        }

        #region ICommand

        public ICommand ChangeSubscriptionCommand
        {
            get { return changeSubscriptionCommand; }
        }

        public ICommand ChangeAccountCommand
        {
            get { return changeAccountCommand; }
        }

        public ICommand ViewSubscriptionCommand
        {
            get { return viewSubscriptionCommand; }
        }

		public ICommand ChangeDurationCommand
		{
			get { return changeDurationCommand; }
		}

        public ICommand PayBillCommand
        {
            get { return payBillCommand; }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Moves the PropertyChanged handler from the old account to the new one, so only the
        /// current selection can trigger refreshes. It then raises NoProperty because the titles,
        /// details and error text all depend on the selection; assigning null only detaches.
        /// </summary>
        public SubscriptionAccountViewModel SelectedAccount
        {
            get { return selectedAccount; }
            set
            {
                if (selectedAccount != null)
                {
                    selectedAccount.PropertyChanged -= OnSelectedAccountPropertyChanged;
                }

                selectedAccount = value;

                if (selectedAccount != null)
                {
                    selectedAccount.PropertyChanged += OnSelectedAccountPropertyChanged;
                }

                OnPropertyChanged(NoProperty);
            }
        }

        /// <summary>
        /// Raises a change for this property alone and only when the value differs; ChangeDuration
        /// writes the field directly and refreshes everything instead.
        /// </summary>
        public SubscriptionLength SubscriptionLength
        {
            get { return subscriptionLength; }
            set
            {
                if (subscriptionLength != value)
                {
                    subscriptionLength = value;
                    OnPropertyChanged(PropertyNames.SubscriptionLength);
                }
            }
        }

        /// <summary>
        /// Before an account is chosen or restored, the title falls back to a prompt to select one.
        /// </summary>
        public string SelectedAccountTitle
        {
            get
            {
                return selectedAccount != null ? selectedAccount.Title : Strings.PayBillSelectAccount;
            }
        }

        public string SelectedAccountDetails
        {
            get
            {
                return selectedAccount != null ? selectedAccount.Details : Strings.PayBillSelectAccountDescription;
            }
        }

        /// <summary>
        /// Enrolled always shows the enrolled text. Otherwise, if the status is active for the raw,
        /// possibly empty due date, Canceled and Free get their own text. Inactive statuses and
        /// active statuses other than Canceled and Free fall through to the unenrolled text.
        /// Example: Canceled with an inactive due date shows unenrolled.
        /// </summary>
        public string SubscriptionStatusTitle
        {
            get
            {
                if (settings != null)
                {
                    if (settings.SubscriptionStatus == SubscriptionStatus.Enrolled)
                    {
                        return Strings.SettingsSubscriptionEnrolled;
                    }

                    if (settings.SubscriptionStatus.IsActive(settings.SubscriptionDueDate))
                    {
                        if (settings.SubscriptionStatus == SubscriptionStatus.Canceled)
                        {
                            return Strings.SettingsSubscriptionCanceled;
                        }

                        if (settings.SubscriptionStatus == SubscriptionStatus.Free)
                        {
                            return Strings.SettingsSubscriptionFree;
                        }
                    }
                    else
                    {
                        return Strings.SettingsSubscriptionUnenrolled;
                    }
                }

                return Strings.SettingsSubscriptionUnenrolled;
            }
        }

        /// <summary>
        /// Only the Enrolled status offers unsubscribing, matching the branch ChangeSubscription
        /// takes.
        /// </summary>
        public string SubscriptionCommandTitle
        {
            get
            {
                if (settings != null)
                {
                    if (settings.SubscriptionStatus != SubscriptionStatus.Enrolled)
                    {
                        return Strings.CommandSubscribe;
                    }

                    return Strings.CommandUnsubscribe;
                }

                return Strings.CommandSubscribe;
            }
        }

        /// <summary>
        /// Yearly shows the per-year fee; any other length shows the per-month fee. Returns null
        /// before initialization.
        /// </summary>
        public string AmountTitle
        {
            get
            {
                if (settings != null)
                {
                    if (subscriptionLength == SubscriptionLength.Yearly)
                    {
                        var fee = settings.PricingPlan.GetPerYearFee().ToCurrencyUsd();
                        return String.Format(Strings.SubscriptionAmountYearFormat, fee);
                    }
                    else
                    {
                        var fee = settings.PricingPlan.GetPerMonthFee().ToCurrencyUsd();
                        return String.Format(Strings.SubscriptionAmountMonthFormat, fee);
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Substitutes the current UTC time when there are no settings or no stored due date, so
        /// callers always receive a date.
        /// </summary>
        public DateTime DueDate
        {
            get
            {
                if (settings != null)
                {
                    var dueDate = settings.SubscriptionDueDate;

                    if (dueDate.HasValue)
                    {
                        return dueDate.Value;
                    }
                }

                return DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Shows the formatted due date only while the status is active for DueDate; ErrorMessage
        /// also embeds this text.
        /// </summary>
        public string DueDateTitle
        {
            get
            {
                if (settings != null)
                {
                    if (settings.SubscriptionStatus.IsActive(DueDate))
                    {
                        return DueDate.ToMonthDateOrdinalString();
                    }
                }

                return Strings.SubscriptionNotActive;
            }
        }

        /// <summary>
        /// Enrolled gets the next-due subtitle without an activity check. Other statuses that are
        /// active for DueDate get the active subtitle, and all remaining cases get an empty string.
        /// </summary>
        public string DueDateSubtitle
        {
            get
            {
                if (settings != null)
                {
                    var status = settings.SubscriptionStatus;

                    if (status == SubscriptionStatus.Enrolled)
                    {
                        return Strings.SubscriptionDueDateNextSubtitle;
                    }
                    else if (status.IsActive(DueDate))
                    {
                        return Strings.SubscriptionDueDateActiveSubtitle;
                    }
                }

                return String.Empty;
            }
        }

        /// <summary>
        /// Shown in the subscribe confirmation: the "now" text when DueDate, including the UTC
        /// fallback, is today or earlier, otherwise the full date.
        /// </summary>
        public string DueDateMessage
        {
            get
            {
                if (DueDate.IsTodayOrPast())
                {
                    return Models.Resources.Strings.Now;
                }
                else
                {
                    return DueDate.ToFullDateString();
                }
            }
        }

        /// <summary>
        /// Uses the same condition under which DueDateTitle shows a date rather than the not-active
        /// text.
        /// </summary>
        public bool DueDateVisible
        {
            get { return ((settings != null) && (settings.SubscriptionStatus.IsActive(DueDate))); }
        }

        public bool ErrorVisible
        {
            get { return !String.IsNullOrWhiteSpace(ErrorMessage); }
        }

        /// <summary>
        /// Only two cases produce text. An enrolled user with no selected account gets a renewal
        /// warning naming the due date. Because SelectedAccount is set only after accounts load,
        /// this warning also shows during that load. A not-enrolled status that still has a due
        /// date gets the charge error. Canceled and Free always return empty.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (settings != null)
                {
                    var status = settings.SubscriptionStatus;

                    if (status == SubscriptionStatus.Enrolled)
                    {
                        if (selectedAccount == null)
                        {
                            return String.Format(Strings.SubscriptionRenewalNoAccount, DueDateTitle);
                        }
                    }
                    else if (status == SubscriptionStatus.NotEnrolled)
                    {
                        if (settings.SubscriptionDueDate.HasValue)
                        {
                            return Strings.SubscriptionChargeError;
                        }
                    }
                }

                return String.Empty;
            }
        }

		/// <summary>
		/// Never offered while enrolled or before initialization; otherwise requires both the
		/// Personal plan and membership in the yearly split-test group.
		/// </summary>
		public bool CanSubscribeYearly
		{
			get
            {
                if (settings != null)
                {
                    if (settings.SubscriptionStatus == SubscriptionStatus.Enrolled)
                    {
                        return false;
                    }

                    var pricingPlan = settings.PricingPlan;

                    return pricingPlan == PricingPlan.Personal &&
                        settings.HasSplitTestGroup(SplitTestGroups5.YearlySubscription);
                }

                return false;
			}
		}

		/// <summary>
		/// Null whenever yearly billing is not offered. Otherwise it offers the opposite period:
		/// Monthly shows the yearly-instead label, and any other length shows the monthly-instead
		/// label.
		/// </summary>
		public string ChangeDurationText
		{
			get
            {
				return CanSubscribeYearly ? subscriptionLength == SubscriptionLength.Monthly ? Strings.CommandSubscribeYearlyInstead : Strings.CommandSubscribeMonthlyInstead : null;
			}
		}

        /// <summary>
        /// Hidden for the Free status and before initialization.
        /// </summary>
        public bool IsSubscribeVisible
        {
            get { return (settings != null && (settings.SubscriptionStatus != SubscriptionStatus.Free)); }
        }

        #endregion
        #region ViewModel

        /// <summary>
        /// Settings must be assigned before PopulateAccounts, because the load callback reads
        /// SubscriptionAccountId from them. The length is written to the field, so no notification
        /// fires here.
        /// </summary>
        protected override void OnInitialized()
        {
            Analytics.OnSettingSubscriptionViewed();

            settings = Client.Settings;
            settings.PropertyChanged += OnSettingsPropertyChanged;

            Client.Accounts.CollectionChanged += OnAccountsCollectionChanged;

            subscriptionLength = settings.SubscriptionLength;

            PopulateAccounts();

            base.OnInitialized();
        }

        /// <summary>
        /// Detaches every handler attached here. Clearing settings makes the getters fall back to
        /// their defaults, and the selected account field is left in place with its handler
        /// removed.
        /// </summary>
        protected override void OnDisposed()
        {
            Client.Accounts.CollectionChanged -= OnAccountsCollectionChanged;

            if (settings != null)
            {
                settings.PropertyChanged -= OnSettingsPropertyChanged;
                settings = null;
            }

            accounts = null;

            if (selectedAccount != null)
            {
                selectedAccount.PropertyChanged -= OnSelectedAccountPropertyChanged;
            }

            base.OnDisposed();
        }

        #endregion
        #region Private

        /// <summary>
        /// Does nothing before initialization. Enrolled cancels; every other status, including
        /// Canceled and Free, goes to Subscribe.
        /// </summary>
        private void ChangeSubscription()
        {
            if (settings != null)
            {
                if (settings.SubscriptionStatus == SubscriptionStatus.Enrolled)
                {
                    Unsubscribe();
                }
                else
                {
                    Subscribe();
                }
            }
        }

        private void Subscribe()
        {
            if (isOperationPending)
            {
                return;
            }

            // The enroll call needs an account id, so it stops here with a message instead of
            // confirming.
            if (selectedAccount == null)
            {
                MessageBox.ShowMessage(Strings.SubscriptionTitle, "You need to select an account to use first.");
                return;
            }

            // Picks the fee the same way as AmountTitle, tested from the other side: Monthly
            // charges the month fee, and any other length charges the year fee.
            var chargeAmount = (subscriptionLength == SubscriptionLength.Monthly) ? settings.PricingPlan.GetPerMonthFee().ToCurrencyUsd() : settings.PricingPlan.GetPerYearFee().ToCurrencyUsd();

            // All state changes happen inside the callback passed to ConfirmSubscribe, so the busy
            // and pending flags are set only when that callback runs.
            MessageBox.ConfirmSubscribe(chargeAmount, DueDateMessage, () =>
            {
                IsBusy = true;
                isOperationPending = true;

                // Both flags are cleared before the disposal check, so they are reset even when
                // the view model has gone away.
                Client.EnrollSubscription(selectedAccount.AccountId, subscriptionLength, error =>
                {
                    IsBusy = false;
                    isOperationPending = false;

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
                        Analytics.OnSettingSubscriptionEnrolled();
                        // The full refresh happens when the toast's callback runs; settings
                        // changes made by the client also trigger refreshes through
                        // OnSettingsPropertyChanged.
                        Notifications.ShowNotificationToast(Strings.SubscribedTitle, Strings.SubscribedDescription, () =>
                        {
                            OnPropertyChanged(NoProperty);
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Mirrors Subscribe without an account check: confirm, then cancel through the client,
        /// sharing the same pending guard.
        /// </summary>
        private void Unsubscribe()
        {
            if (isOperationPending)
            {
                return;
            }

            MessageBox.ConfirmUnsubscribe(() =>
            {
                IsBusy = true;
                isOperationPending = true;

                // Clears the flags before checking disposal, for the same reason as in Subscribe.
                Client.CancelSubscription(error =>
                {
                    IsBusy = false;
                    isOperationPending = false;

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
                        Analytics.OnSettingSubscriptionUnenrolled();
                        Notifications.ShowNotificationToast(Strings.UnsubscribedTitle, Strings.UnsubscribedDescription, () =>
                        {
                            OnPropertyChanged(NoProperty);
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Passes the current account as the picker's starting choice, or null when none is
        /// selected. The second callback only clears the picker flag.
        /// </summary>
        private void ChooseAccount()
        {
            if (isPickerVisible)
            {
                return;
            }

            isPickerVisible = true;

            Navigator.ChooseSubscriptionAccount(selectedAccount?.Account, account =>
            {
                if (IsDisposed)
                {
                    return;
                }

                // Matches the picked account by id against the loaded view models; if accounts are
                // not loaded or have no match, the selection is unchanged.
                var viewModel = accounts?.FirstOrDefault(a => a.AccountId == account.Id);

                if (viewModel != null)
                {
                    SelectedAccount = viewModel;

                    // The local copy shadows the field, so the enrolled check below reads a single
                    // snapshot.
                    var settings = this.settings;

                    // Update account for subscription...only if currently enrolled

                    if ((settings != null) && (settings.SubscriptionStatus == SubscriptionStatus.Enrolled))
                    {
                        // Only an enrolled subscription is updated on the server. Otherwise the
                        // new selection stays local and is used by the next Subscribe. On error
                        // the local selection has already changed.
                        Client.UpdateSubscriptionAccount(viewModel.Account, error =>
                        {
                            if (!IsDisposed)
                            {
                                if (error != null)
                                {
                                    LogWarning("Subscription account not updated. Message=" + error.Message);
                                    MessageBox.ShowError(error);
                                }
                                else
                                {
                                    Notifications.ShowNotificationToast(Strings.AccountUpdated, Strings.SubscriptionAccountUpdated, () =>
                                    {
                                        OnPropertyChanged(NoProperty);
                                    });
                                }
                            }
                        });
                    }

                }

                // Skipped when the view model is disposed, since that case returns earlier.
                isPickerVisible = false;
            },
            () =>
            {
                isPickerVisible = false;
            });
        }

        /// <summary>
        /// Loads at most once while accounts is non-null. A load error shows the error and
        /// navigates back when dismissed. On success, the stored subscription account becomes the
        /// selection.
        /// </summary>
        private void PopulateAccounts()
        {
            if (accounts != null)
            {
                return;
            }

            Client.LoadAccounts(error =>
            {
                if (IsDisposed)
                {
                    return;
                }

                if (error != null)
                {
                    MessageBox.ShowError(error, () => Navigator.Back());
                    return;
                }

                // Deleted accounts are dropped; for example, three accounts with one Deleted give
                // two choices.
                var viewModels = Client.Accounts.Where(a => a.Status != AccountStatus.Deleted).Select(a => new SubscriptionAccountViewModel(a)).ToArray();

                accounts = viewModels;

                var accountId = settings.SubscriptionAccountId;

                // An empty stored id leaves the selection as it is; a non-empty id with no match
                // sets the selection to null.
                if (!String.IsNullOrWhiteSpace(accountId))
                {
                    SelectedAccount = accounts.FirstOrDefault(a => a.AccountId == accountId);
                }
            });
        }

        private void ViewSubscription()
        {
            // Opens a fixed help topic in a popup.
            Navigator.ViewHelpTopicPopup("8c1518c9ad31453cae65435cc6ed61de");
        }

		/// <summary>
		/// Flips between Monthly and Yearly, with any other value becoming Monthly. The choice is
		/// not written to settings; it stays on this screen until Subscribe sends it.
		/// </summary>
		private void ChangeDuration()
		{
            var length = subscriptionLength == SubscriptionLength.Monthly ? SubscriptionLength.Yearly : SubscriptionLength.Monthly;
            
            subscriptionLength = length;

			// NoProperty refreshes AmountTitle and ChangeDurationText, which both read the field.
			OnPropertyChanged(NoProperty);
		}

        /// <summary>
        /// Records the analytics event before showing the pay-bill prompt.
        /// </summary>
        private void PayBill()
        {
            Analytics.OnSettingSubscriptionPayBill();
            Navigator.ViewPayBillPrompt();
        }

        #endregion
        #region Events

        /// <summary>
        /// Drops the loaded choices so PopulateAccounts reloads them. The notification fires
        /// immediately, before the reload reports back.
        /// </summary>
        private void OnAccountsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            accounts = null;

            PopulateAccounts();

            OnPropertyChanged(NoProperty);
        }

        /// <summary>
        /// Any change on the selected account can alter its title or details, so every property is
        /// refreshed.
        /// </summary>
        private void OnSelectedAccountPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(NoProperty);
        }

        /// <summary>
        /// Status, due date, plan and split-test membership all feed the getters, so any settings
        /// change refreshes every property.
        /// </summary>
        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(NoProperty);
        }

        #endregion
    }
}
