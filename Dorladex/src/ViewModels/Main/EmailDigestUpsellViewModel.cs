using System;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Main
{
	/// <summary>
	/// Prompt asking for an email address for the email digest. The "Message" parameter is shown
	/// above the field when "ActionUpsell" is set; both ways out run the prompt's callback.
	/// </summary>
	public class EmailDigestUpsellViewModel : ViewModel
	{
		private readonly ICommand submitCommand;
		private readonly ICommand dismissCommand;
		private string emailAddress;
		private bool isActionUpsell;

		public EmailDigestUpsellViewModel()
		{
			submitCommand = new Command(Submit);
			dismissCommand = new Command(Dismiss);
		}

		public ICommand SubmitCommand
		{
			get { return submitCommand; }
		}

		public ICommand DismissCommand
		{
			get { return dismissCommand; }
		}

		public int MaxEmailAddressLength
		{
			get { return User.MaxEmailAddressLength; }
		}

		public string EmailAddress
		{
			get { return emailAddress; }
			set
			{
				if (emailAddress != value)
				{
					emailAddress = value;
					Validate("EmailAddress", emailAddress, Models.EmailAddress.IsEmailAddressValid);
					OnPropertyChanged("EmailAddress");
				}
			}
		}

		public bool IsActionUpsell
		{
			get { return isActionUpsell; }
		}

		public string Title
		{
			get { return Strings.EmailDigestUpsellTitle; }
		}

		public string Message
		{
			get { return GetParameter("Message"); }
		}

		/// <summary>
		/// An address has to be typed and valid before it can be saved.
		/// </summary>
		public bool CanSubmit
		{
			get { return !string.IsNullOrEmpty(emailAddress) && !HasErrors && !IsBusy && !IsDisposed; }
		}

		protected override void OnInitialized()
		{
			isActionUpsell = HasParameter("ActionUpsell");
			emailAddress = Client.Settings.EmailAddress;
			OnPropertyChanged("");
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		/// <summary>
		/// Saving the address also turns the digest on. The screen stays open on an error so the
		/// address can be corrected.
		/// </summary>
		private void Submit()
		{
			if (!CanSubmit)
			{
				return;
			}

			IsBusy = true;
			Client.UpdateSettings(emailAddress: emailAddress, emailDigestEnabled: true, callback: error =>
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

				Close();
			});
		}

		/// <summary>
		/// "Not now" stores the dismissal so the digest is not offered again; the prompt closes
		/// whatever the update returns.
		/// </summary>
		private void Dismiss()
		{
			IsBusy = true;
			Client.UpdateSettings(emailDigestDismissed: true, callback: error =>
			{
				IsBusy = false;

				if (IsDisposed)
				{
					return;
				}

				Close();
			});
		}

		private void Close()
		{
			InvokeCallback();
			Navigator.Back();
		}
	}
}
