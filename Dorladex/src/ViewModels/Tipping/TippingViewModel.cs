using System;
using System.Linq;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Tipping
{
	/// <summary>
	/// Sends a tip from one of the user's accounts. The amount moves between the tip limits in the
	/// settings, with three preset amounts; the split-test groups decide whether the tip goes to a
	/// charity, to the animal humane society or to the app itself.
	/// </summary>
	public class TippingViewModel
		: ViewModel
	{
		/// <summary>
		/// The header illustration has six steps, 0 to 5, that follow the amount.
		/// </summary>
		private const int MaximumStep = 5;

		private readonly ICommand closeCommand;
		private readonly ICommand tipCommand;
		private readonly ICommand helpCommand;
		private readonly ICommand changeAccountCommand;
		private readonly ICommand option1Command;
		private readonly ICommand option2Command;
		private readonly ICommand option3Command;
		private Account selectedAccount;
		private int tipAmount;

		public TippingViewModel()
		{
			this.closeCommand = new Command(this.Close);
			this.tipCommand = new Command(this.Tip);
			this.helpCommand = new Command(this.Help);
			this.changeAccountCommand = new Command(this.ChangeAccount);
			this.option1Command = new Command(() => this.TipAmount = this.Option1Amount);
			this.option2Command = new Command(() => this.TipAmount = this.Option2Amount);
			this.option3Command = new Command(() => this.TipAmount = this.Option3Amount);
		}

		#region Commands

		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
		}

		public ICommand TipCommand
		{
			get { return this.tipCommand; }
		}

		public ICommand HelpCommand
		{
			get { return this.helpCommand; }
		}

		public ICommand ChangeAccountCommand
		{
			get { return this.changeAccountCommand; }
		}

		public ICommand Option1Command
		{
			get { return this.option1Command; }
		}

		public ICommand Option2Command
		{
			get { return this.option2Command; }
		}

		public ICommand Option3Command
		{
			get { return this.option3Command; }
		}

		#endregion

		#region Properties

		/// <summary>
		/// Membership in any of the charity groups wins over the animal group when both are set.
		/// </summary>
		public bool IsCharity
		{
			get
			{
				return HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup1) ||
					HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup2) ||
					HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup3) ||
					HasSplitTestGroup(SplitTestGroups5.TippingUpsellCharityGroup4);
			}
		}

		public bool IsAnimalHumaneSociety
		{
			get { return !IsCharity && HasSplitTestGroup(SplitTestGroups5.TippingUpsellAnimalHumaneSocietyGroup); }
		}

		public TippingType TippingType
		{
			get
			{
				if (IsCharity)
				{
					return TippingType.Charity;
				}

				if (IsAnimalHumaneSociety)
				{
					return TippingType.AnimalHumaneSociety;
				}

				return TippingType.Traditional;
			}
		}

		public string TitleText
		{
			get
			{
				switch (TippingType)
				{
					case TippingType.Charity:
						return Strings.TippingCharityTitle;

					case TippingType.AnimalHumaneSociety:
						return Strings.TippingAnimalTitle;

					default:
						return Strings.TippingTitle;
				}
			}
		}

		public string DetailsText
		{
			get
			{
				switch (TippingType)
				{
					case TippingType.Charity:
						return Strings.TippingCharityDetails;

					case TippingType.AnimalHumaneSociety:
						return Strings.TipUpsellAnimalDetails;

					default:
						return Strings.TippingDetails;
				}
			}
		}

		public int MinimumAmount
		{
			get { return Client.Settings.TipMinimum; }
		}

		public int MaximumAmount
		{
			get { return Client.Settings.TipMaximum; }
		}

		public int Option1Amount
		{
			get { return Client.Settings.TipDefaultLow; }
		}

		public int Option2Amount
		{
			get { return Client.Settings.TipDefaultMiddle; }
		}

		public int Option3Amount
		{
			get { return Client.Settings.TipDefaultHigh; }
		}

		public string Option1Text
		{
			get { return ((decimal)Option1Amount).ToCurrencyUsdDollars(); }
		}

		public string Option2Text
		{
			get { return ((decimal)Option2Amount).ToCurrencyUsdDollars(); }
		}

		public string Option3Text
		{
			get { return ((decimal)Option3Amount).ToCurrencyUsdDollars(); }
		}

		/// <summary>
		/// Kept within the tip limits, whatever the slider reports.
		/// </summary>
		public int TipAmount
		{
			get { return this.tipAmount; }
			set
			{
				var amount = Math.Max(MinimumAmount, Math.Min(MaximumAmount, value));
				if (this.tipAmount != amount)
				{
					this.tipAmount = amount;
					OnPropertyChanged("TipAmount");
					OnPropertyChanged("TipText");
					OnPropertyChanged("Step");
				}
			}
		}

		public string TipText
		{
			get { return string.Format(Strings.TippingTextFormat, ((decimal)this.tipAmount).ToCurrencyUsd()); }
		}

		/// <summary>
		/// Where the amount sits between the limits, as one of the header's steps. For example,
		/// limits 1 to 11 and an amount of 6 give step 2.
		/// </summary>
		public int Step
		{
			get
			{
				var range = MaximumAmount - MinimumAmount;
				if (range <= 0)
				{
					return MaximumStep;
				}
				return (this.tipAmount - MinimumAmount) * MaximumStep / range;
			}
		}

		public string SelectedAccountTitle
		{
			get { return this.selectedAccount != null ? this.selectedAccount.DisplayName : Strings.TippingSelectAccount; }
		}

		public string SelectedAccountDetails
		{
			get { return this.selectedAccount != null ? this.selectedAccount.Number : null; }
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The tip starts at the middle preset. The account comes from the AccountID parameter when
		/// one is passed; otherwise the screen waits for the user to pick one.
		/// </summary>
		protected override void OnInitialized()
		{
			this.tipAmount = Math.Max(MinimumAmount, Math.Min(MaximumAmount, Option2Amount));

			IsBusy = true;
			Client.LoadAccounts(error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				if (error != null)
				{
					MessageBox.ShowError(error);
				}
				else if (HasParameter("AccountID"))
				{
					var accountId = GetParameter("AccountID");
					this.selectedAccount = Client.Accounts.FirstOrDefault(a => a.Id == accountId && a.Status != AccountStatus.Deleted);
				}

				OnPropertyChanged("");
			});
		}

		#endregion

		#region Actions

		private void Tip()
		{
			if (IsBusy)
			{
				return;
			}

			if (this.selectedAccount == null)
			{
				ChangeAccount();
				return;
			}

			var amount = this.tipAmount;
			var type = TippingType;
			IsBusy = true;
			Client.SendUserTip(this.selectedAccount.Id, amount, type, error =>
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

				Analytics.OnTippingSendTip(amount, type);
				Notifications.ShowNotificationToast(Strings.TippingMessageTitle, Strings.TippingTipped, () => Navigator.Back());
			});
		}

		private void Close()
		{
			Analytics.OnTippingClose();
			Navigator.Back();
		}

		private void Help()
		{
			switch (TippingType)
			{
				case TippingType.Charity:
					Navigator.ViewHelpTopicPopup(HelpTopics.TippingFeedingAmerica);
					break;

				case TippingType.AnimalHumaneSociety:
					Navigator.ViewHelpTopicPopup(HelpTopics.TippingAnimalHumaneSociety);
					break;

				default:
					Navigator.ViewHelpTopicPopup(HelpTopics.Tipping);
					break;
			}
		}

		/// <summary>
		/// The same picker the subscription uses, since a tip is charged the same way.
		/// </summary>
		private void ChangeAccount()
		{
			Navigator.ChooseSubscriptionAccount(this.selectedAccount, account =>
			{
				if (IsDisposed)
				{
					return;
				}

				this.selectedAccount = account;
				OnPropertyChanged("SelectedAccountTitle");
				OnPropertyChanged("SelectedAccountDetails");
			}, null);
		}

		#endregion
	}
}
