/*
 * Holds an editable copy of the account's notification preferences for a settings screen and saves
 * them back through the client. On initialization the eight flags are copied from the shared
 * settings object, and its change events keep them in step after that. Edits go only to local
 * fields until the submit command sends all eight at once. The *Display properties combine each
 * flag with its parent switches, so a child shows as on only while every switch above it is on,
 * and the child's own stored value is left unchanged.
 */
using Android.Content;
using Dorladex.Models;
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Settings
{
	public class NotificationsViewModel : ViewModel
	{
		private readonly ICommand submitCommand;
		/// <summary>
		/// Shared settings object from the client, set and subscribed to in OnInitialized and
		/// released in OnDisposed, so it is null before initialization and after disposal.
		/// </summary>
		private Models.Settings settings;
		private bool notificationsEnabled;
		private bool marketingEnabled;
		private bool offersEnabled;
		private bool productNewsEnabled;
		private bool tipsEnabled;
		private bool transactionsEnabled;
		private bool paymentConfirmationsEnabled;
		private bool billsEnabled;
		public NotificationsViewModel()
		{
			this.submitCommand = new Command(Submit);
		}

		public ICommand SubmitCommand
		{
			get
			{
				return this.submitCommand;
			}
		}

		public bool NotificationsEnabled
		{
			get
			{
				return this.notificationsEnabled;
			}
			set
			{
				// Every *Display property depends on this flag, either directly or through
				// MarketingEnabledDisplay or TransactionsEnabledDisplay, so a change here can
				// alter all of them at once.
				if (this.notificationsEnabled != value)
				{
					this.notificationsEnabled = value;

					this.OnPropertyChanged("");
				}
			}
		}

		public bool TipsEnabled
		{
			get
			{
				return this.tipsEnabled;
			}
			set
			{
				if (this.tipsEnabled != value)
				{
					this.tipsEnabled = value;

					this.OnPropertyChanged("TipsEnabled");
					this.OnPropertyChanged("TipsEnabledDisplay");
				}
			}
		}

		public bool MarketingEnabled
		{
			get
			{
				return this.marketingEnabled;
			}
			set
			{
				if (this.marketingEnabled != value)
				{
					this.marketingEnabled = value;

					// Offers and product news are displayed through MarketingEnabledDisplay, so
					// their Display values are re-announced even though their own flags did not
					// change.
					this.OnPropertyChanged("MarketingEnabled");
					this.OnPropertyChanged("MarketingEnabledDisplay");
					this.OnPropertyChanged("OffersEnabledDisplay");
					this.OnPropertyChanged("ProductNewsEnabledDisplay");
				}
			}
		}

		public bool OffersEnabled
		{
			get
			{
				return this.offersEnabled;
			}
			set
			{
				if (this.offersEnabled != value)
				{
					this.offersEnabled = value;

					this.OnPropertyChanged("OffersEnabled");
					this.OnPropertyChanged("OffersEnabledDisplay");
				}
			}
		}

		public bool ProductNewsEnabled
		{
			get
			{
				return this.productNewsEnabled;
			}
			set
			{
				if (this.productNewsEnabled != value)
				{
					this.productNewsEnabled = value;

					this.OnPropertyChanged("ProductNewsEnabled");
					this.OnPropertyChanged("ProductNewsEnabledDisplay");
				}
			}
		}

		/// <summary>
		/// Example: with offers on, marketing on and notifications off, this returns false. The
		/// stored offersEnabled stays true, so switching notifications back on shows offers as on
		/// again without touching this flag.
		/// </summary>
		public bool OffersEnabledDisplay
		{
			get
			{
				return this.offersEnabled && this.MarketingEnabledDisplay;
			}
		}

		public bool ProductNewsEnabledDisplay
		{
			get
			{
				return this.productNewsEnabled && this.MarketingEnabledDisplay;
			}
		}

		public bool MarketingEnabledDisplay
		{
			get
			{
				return this.marketingEnabled && this.notificationsEnabled;
			}
		}

		public bool TipsEnabledDisplay
		{
			get
			{
				return this.tipsEnabled && this.notificationsEnabled;
			}
		}

		public bool TransactionsEnabled
		{
			get
			{
				return this.transactionsEnabled;
			}
			set
			{
				if (this.transactionsEnabled != value)
				{
					this.transactionsEnabled = value;

					// Payment confirmations and bills display through TransactionsEnabledDisplay,
					// so both are re-announced here.
					this.OnPropertyChanged("TransactionsEnabled");
					this.OnPropertyChanged("TransactionsEnabledDisplay");
					this.OnPropertyChanged("PaymentConfirmationsEnabledDisplay");
					this.OnPropertyChanged("BillsEnabledDisplay");
				}
			}
		}

		public bool PaymentConfirmationsEnabled
		{
			get
			{
				return this.paymentConfirmationsEnabled;
			}
			set
			{
				if (this.paymentConfirmationsEnabled != value)
				{
					this.paymentConfirmationsEnabled = value;

					this.OnPropertyChanged("PaymentConfirmationsEnabled");
					this.OnPropertyChanged("PaymentConfirmationsEnabledDisplay");
				}
			}
		}

		public bool BillsEnabled
		{
			get
			{
				return this.billsEnabled;
			}
			set
			{
				if (this.billsEnabled != value)
				{
					this.billsEnabled = value;

					this.OnPropertyChanged("BillsEnabled");
					this.OnPropertyChanged("BillsEnabledDisplay");
				}
			}
		}

		public bool TransactionsEnabledDisplay
		{
			get
			{
				return this.transactionsEnabled && this.notificationsEnabled;
			}
		}

		public bool PaymentConfirmationsEnabledDisplay
		{
			get
			{
				return this.paymentConfirmationsEnabled && this.TransactionsEnabledDisplay;
			}
		}

		public bool BillsEnabledDisplay
		{
			get
			{
				return this.billsEnabled && this.TransactionsEnabledDisplay;
			}
		}

		/// <summary>
		/// Only the busy and disposed states block submission; Submit sets IsBusy, so this is false
		/// while a save is in flight.
		/// </summary>
		public bool CanSubmit
		{
			get
			{
				if (this.IsBusy || this.IsDisposed)
				{
					return false;
				}

				return true;
			}
		}

		protected override void OnInitialized()
		{
			// The handler is attached before the values are read, so a settings change arriving
			// after this point still reaches OnSettingsPropertyChanged.
			this.settings = this.Client.Settings;
			this.settings.PropertyChanged += OnSettingsPropertyChanged;

			// Fields are written directly rather than through the setters, so no per-property
			// notifications are raised; one notification follows once all eight are loaded.
			this.notificationsEnabled = this.settings.NotificationsEnabled;
			this.marketingEnabled = this.settings.NotificationsMarketingEnabled;
			this.productNewsEnabled = this.settings.NotificationsProductNewsEnabled;
			this.offersEnabled = this.settings.NotificationsOffersEnabled;
			this.tipsEnabled = this.settings.NotificationsTipsEnabled;
			this.transactionsEnabled = this.settings.NotificationsTransactionsEnabled;
			this.paymentConfirmationsEnabled = this.settings.NotificationsPaymentConfirmationsEnabled;
			this.billsEnabled = this.settings.NotificationsBillsEnabled;

			this.OnPropertyChanged("");

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			// The null check lets disposal run even if initialization never happened, and
			// unsubscribing stops the shared settings object from calling back into a disposed
			// view model.
			if (settings != null)
			{
				settings.PropertyChanged -= OnSettingsPropertyChanged;
				settings = null;
			}

			base.OnDisposed();
		}

		private void Submit()
		{
			// The raw flags are sent, not the Display values, so a child switched on under a
			// disabled parent is saved as on.
			this.IsBusy = true;

			this.Client.UpdateSettings(notificationsEnabled: this.notificationsEnabled,
				notificationsMarketingEnabled: this.marketingEnabled,
				notificationsProductNewsEnabled: this.productNewsEnabled,
				notificationsOffersEnabled: this.offersEnabled,
				notificationsTipsEnabled: this.tipsEnabled,
				notificationsTransactionsEnabled: this.transactionsEnabled,
				notificationsPaymentConfirmationsEnabled: this.paymentConfirmationsEnabled,
				notificationsBillsEnabled: this.billsEnabled,
				callback: e =>
				{
					// IsBusy is cleared before the disposal check, so it is reset even when the
					// screen has already gone away.
					this.IsBusy = false;

					if (this.IsDisposed)
					{
						return;
					}

					if (e != null)
					{
						MessageBox.ShowError(e);
					}
					else
					{
						// Navigation back happens only when the success toast invokes its
						// callback; on error the user stays on the screen with the edits intact.
						this.Notifications.ShowNotificationToast(title: Strings.NotificationsUpdatedTitle, description: Strings.NotificationsUpdatedDescription, callback: () => Navigator.Back());
					}
				});
		}

		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Updates go through the public setters, so echoes of unchanged values are dropped by
			// the equality check and the matching Display notifications are raised. Other property
			// names are ignored.
			switch (e.PropertyName)
			{
				case "NotificationsEnabled":
					this.NotificationsEnabled = this.settings.NotificationsEnabled;
					break;

				case "NotificationsMarketingEnabled":
					this.MarketingEnabled = this.settings.NotificationsMarketingEnabled;
					break;

				case "NotificationsProductNewsEnabled":
					this.ProductNewsEnabled = this.settings.NotificationsProductNewsEnabled;
					break;

				case "NotificationsOffersEnabled":
					this.OffersEnabled = this.settings.NotificationsOffersEnabled;
					break;

				case "NotificationsTipsEnabled":
					this.TipsEnabled = this.settings.NotificationsTipsEnabled;
					break;

				case "NotificationsTransactionsEnabled":
					this.TransactionsEnabled = this.settings.NotificationsTransactionsEnabled;
					break;

				case "NotificationsPaymentConfirmationsEnabled":
					this.PaymentConfirmationsEnabled = this.settings.NotificationsPaymentConfirmationsEnabled;
					break;

				case "NotificationsBillsEnabled":
					this.BillsEnabled = this.settings.NotificationsBillsEnabled;
					break;
			}
		}
	}
}
