/*
 * Runs a screenshot-report prompt in two steps. Send reveals the message input by setting
 * IsSubmitVisible, and Submit creates a support case from the screenshot and the typed message.
 * Each step, and dismissal through Cancel, reports its own analytics event.
 */
using Dorladex.Models;
using System.Windows.Input;

namespace Dorladex.ViewModels.Support
{
	public class SupportScreenshotViewModel : ViewModel
	{
		private ICommand commandCancel;
		private ICommand commandSend;
		private ICommand commandSubmit;

		private bool isSubmitVisible;
		private string message;

		public SupportScreenshotViewModel()
		{
			this.commandCancel = new Command(Cancel);
			this.commandSend = new Command(Send);
			this.commandSubmit = new Command(Submit);
		}

		public ICommand CancelCommand
		{
			get { return this.commandCancel; }
		}

		public ICommand SendCommand
		{
			get { return this.commandSend; }
		}

		public ICommand SubmitCommand
		{
			get { return this.commandSubmit; }
		}

		public bool IsSubmitVisible
		{
			get { return this.isSubmitVisible; }
			private set
			{
				if (this.isSubmitVisible != value)
				{
					this.isSubmitVisible = value;
					OnPropertyChanged("IsSubmitVisible");
				}
			}
		}

		public string Message
		{
			get { return this.message; }
			set
			{
				if (this.message != value)
				{
					this.message = value;
					OnPropertyChanged("Message");
				}
			}
		}

		public int MessageMaxLength
		{
			get { return Dorladex.Models.Message.MaxContentLength; }
		}

		public bool CanSubmit
		{
			get { return !string.IsNullOrEmpty(this.message); }
		}

		protected override void OnInitialized()
		{
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// Keeps CanSubmit, which requires a non-empty Message, current after every
			// notification.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Cancel()
		{
			this.Analytics.OnScreenshotPromptDismissed();
			this.Navigator.Back();
		}

		private void Send()
		{
			this.Analytics.OnScreenshotPromptAccepted();
			// Only reveals the input; nothing is sent until Submit runs.
			IsSubmitVisible = true;
		}

		private void Submit()
		{
			base.IsBusy = true;
			this.Analytics.OnScreenshotPromptSubmitted();
			// On error, the message box navigates back once it is dismissed. A returned case opens
			// its conversation view. With neither an error nor a case, navigation returns to help
			// or the entry point.
			Client.AddSupportCaseWithScreenshot(this.message, (supportCase, error) =>
			{
				base.IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
					MessageBox.ShowError(error, Navigator.Back);
				else if (supportCase != null)
					this.Navigator.ViewSupportCase(supportCase, true);
				else
					this.Navigator.BackToHelpOrEntryPoint();
			});
		}
	}
}
