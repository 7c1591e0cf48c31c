/*
 * Lets the user edit their email address and email notification choices, keeping local copies that
 * are loaded from Client.Settings on initialization and sent back through Client.UpdateSettings
 * when submitted. While the view model is alive it listens to the settings object's
 * PropertyChanged and copies each changed value into the matching property, so an outside change
 * overwrites a local edit. Every property notification also raises CanSubmit, which gates
 * submitting on not busy, not disposed, no validation errors and a non-empty address. The
 * subscription made in OnInitialized is removed in OnDisposed.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Settings
{
	public class EmailViewModel : ViewModel
	{
		public EmailViewModel()
		{
			submitCommand = new Command(Submit);
		}

		public int MaxEmailAddressLength
		{
			get
			{
				return User.MaxEmailAddressLength;
			}
		}

		public string EmailAddress
		{
			get
			{
				return emailAddress;
			}
			set
			{
				if (emailAddress != value)
				{
					emailAddress = String.IsNullOrEmpty(value) ? value : value.Trim();

					// Validation runs on the trimmed value, so surrounding spaces never count
					// against the address.
					Validate("EmailAddress", emailAddress, User.IsEmailAddressValid);

					OnPropertyChanged("EmailAddress");
				}
			}
		}

		public bool IsEmailDigestEnabled
		{
			get
			{
				return emailDigestEnabled;
			}
			set
			{
				if (emailDigestEnabled != value)
				{
					emailDigestEnabled = value;

					OnPropertyChanged("IsEmailDigestEnabled");
				}
			}
		}

		public bool IsEmailTipsEnabled
		{
			get
			{
				return emailTipsEnabled;
			}
			set
			{
				if (emailTipsEnabled != value)
				{
					emailTipsEnabled = value;

					OnPropertyChanged("IsEmailTipsEnabled");
				}
			}
		}

		public bool IsEmailDigestAvailable
		{
			get
			{
				return true;
			}
		}

		public bool IsEmailMarketingEnabled
		{
			get
			{
				return emailMarketingEnabled;
			}
			set
			{
				if (emailMarketingEnabled != value)
				{
					emailMarketingEnabled = value;

					// Marketing acts as a master switch for the two Display properties, so both
					// must be re-raised whenever it changes.
					OnPropertyChanged("IsEmailMarketingEnabled");
					OnPropertyChanged("EmailProductNewsEnabledDisplay");
					OnPropertyChanged("EmailOffersEnabledDisplay");
				}
			}
		}

		public bool IsEmailOffersEnabled
		{
			get
			{
				return emailOffersEnabled;
			}
			set
			{
				if (emailOffersEnabled != value)
				{
					emailOffersEnabled = value;

					OnPropertyChanged("IsEmailOffersEnabled");
					OnPropertyChanged("EmailOffersEnabledDisplay");
				}
			}
		}

		public bool IsEmailProductNewsEnabled
		{
			get
			{
				return emailProductNewsEnabled;
			}
			set
			{
				if (emailProductNewsEnabled != value)
				{
					emailProductNewsEnabled = value;

					OnPropertyChanged("IsEmailProductNewsEnabled");
					OnPropertyChanged("EmailProductNewsEnabledDisplay");
				}
			}
		}

		public bool IsEmailBillsEnabled
		{
			get
			{
				return emailBillsEnabled;
			}
			set
			{
				if (emailBillsEnabled != value)
				{
					emailBillsEnabled = value;

					OnPropertyChanged("IsEmailBillsEnabled");
				}
			}
		}

		public bool IsEmailAppRemindersEnabled
		{
			get
			{
				return emailAppRemindersEnabled;
			}
			set
			{
				if (emailAppRemindersEnabled != value)
				{
					emailAppRemindersEnabled = value;

					OnPropertyChanged("IsEmailAppRemindersEnabled");
				}
			}
		}
		public bool IsEmailBillerProblemsEnabled
		{
			get
			{
				return emailBillerProblemsEnabled;
			}
			set
			{
				if (emailBillerProblemsEnabled != value)
				{
					emailBillerProblemsEnabled = value;

					OnPropertyChanged("IsEmailBillerProblemsEnabled");
				}
			}
		}

		/// <summary>
		/// True only when both flags are on. With offers on and marketing off this gives false, yet
		/// emailOffersEnabled stays true, so turning marketing back on shows offers as enabled
		/// again.
		/// </summary>
		public bool EmailOffersEnabledDisplay
		{
			get
			{
				return emailOffersEnabled && emailMarketingEnabled;
			}
		}

		public bool EmailProductNewsEnabledDisplay
		{
			get
			{
				return emailProductNewsEnabled && emailMarketingEnabled;
			}
		}

		public ICommand SubmitCommand
		{
			get
			{
				return submitCommand;
			}
		}

		/// <summary>
		/// Computed on every read with no backing field, which is why OnPropertyChanged re-raises
		/// it after every change.
		/// </summary>
		public bool CanSubmit
		{
			get
			{
				if (IsBusy || IsDisposed || HasErrors)
					return false;

				// A null or empty address blocks submitting even when no validation error is
				// recorded.
				if (string.IsNullOrEmpty(emailAddress))
					return false;

				return true;
			}
		}

		protected override void OnInitialized()
		{
			Models.Settings settings = Client.Settings;

			settings.PropertyChanged += OnSettingsPropertyChanged;

			// The fields are set directly, bypassing the setters, so no trimming, validation or
			// per-property events happen here.
			emailAddress = settings.EmailAddress;
			emailDigestEnabled = settings.EmailDigestEnabled;
			emailTipsEnabled = settings.EmailTipsEnabled;
			emailMarketingEnabled = settings.EmailMarketingEnabled;
			emailOffersEnabled = settings.EmailOffersEnabled;
			emailProductNewsEnabled = settings.EmailProductNewsEnabled;
			emailBillsEnabled = settings.EmailBillsEnabled;
			emailAppRemindersEnabled = settings.EmailAppRemindersEnabled;
			emailBillerProblemsEnabled = settings.EmailBillerProblemsEnabled;

			// An empty property name tells bindings that every property changed, which replaces
			// the per-field notifications skipped above.
			OnPropertyChanged("");
		}

		protected override void OnDisposed()
		{
			// Undoes the subscription from OnInitialized before the base disposal runs.
			Client.Settings.PropertyChanged -= OnSettingsPropertyChanged;

			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			// Calls base rather than this override, since calling the override with "CanSubmit"
			// would recurse without end.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Submit()
		{
			// Setting IsBusy makes CanSubmit false until the callback clears it.
			IsBusy = true;

			Client.UpdateSettings(
				emailAddress: emailAddress,
				emailDigestEnabled: emailDigestEnabled,
				emailMarketingEnabled: emailMarketingEnabled,
				emailOffersEnabled: emailOffersEnabled,
				emailProductNewsEnabled: emailProductNewsEnabled,
				emailTipsEnabled: emailTipsEnabled,
				emailBillsEnabled: emailBillsEnabled,
				emailAppRemindersEnabled: emailAppRemindersEnabled,
				emailBillerProblemsEnabled: emailBillerProblemsEnabled,
				callback: (error) =>
				{
					// Cleared before the disposed check, so the busy state resets even when the
					// screen has already gone.
					IsBusy = false;

					if (IsDisposed)
						return;

					if (error != null)
					{
						MessageBox.ShowError(error);
					}
					else
					{
						// On success, navigating back waits for the toast's callback rather than
						// happening at once.
						Notifications.ShowNotificationToast(Resources.Strings.EmailUpdatedTitle, Resources.Strings.EmailUpdatedDescription, () =>
						{
							Navigator.Back();
						});
					}
				});
		}

		/// <summary>
		/// Assigns through the public setters, so trimming, validation and notifications run, and
		/// the setters' equality checks make an unchanged value a no-op. Property names not listed
		/// are ignored.
		/// </summary>
		private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Models.Settings settings = Client.Settings;
			switch (e.PropertyName)
			{
				case "EmailAddress":
					EmailAddress = settings.EmailAddress;
					break;
				case "EmailDigestEnabled":
					IsEmailDigestEnabled = settings.EmailDigestEnabled;
					break;
				case "EmailTipsEnabled":
					IsEmailTipsEnabled = settings.EmailTipsEnabled;
					break;
				case "EmailMarketingEnabled":
					IsEmailMarketingEnabled = settings.EmailMarketingEnabled;
					break;
				case "EmailOffersEnabled":
					IsEmailOffersEnabled = settings.EmailOffersEnabled;
					break;
				case "EmailProductNewsEnabled":
					IsEmailProductNewsEnabled = settings.EmailProductNewsEnabled;
					break;
				case "EmailBillsEnabled":
					IsEmailBillsEnabled = settings.EmailBillsEnabled;
					break;
				case "EmailAppRemindersEnabled":
					IsEmailAppRemindersEnabled = settings.EmailAppRemindersEnabled;
					break;
				case "EmailBillerProblemsEnabled":
					IsEmailBillerProblemsEnabled = settings.EmailBillerProblemsEnabled;
					break;
			}
		}

		private readonly ICommand submitCommand;
		private string emailAddress;
		private bool emailDigestEnabled;
		private bool emailMarketingEnabled;
		private bool emailOffersEnabled;
		private bool emailProductNewsEnabled;
		private bool emailTipsEnabled;
		private bool emailBillsEnabled;
		private bool emailAppRemindersEnabled;
		private bool emailBillerProblemsEnabled;
	}
}
