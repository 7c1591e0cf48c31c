/*
 * Edits a support message in a popup, starting from the "Message" parameter. Submit hands the text
 * to the success callback. Cancel, or teardown of the popup, hands the current text to the cancel
 * callback, and both commands then navigate back.
 */
using Dorladex.Models;
using Dorladex.Resources;
using System.Windows.Input;

namespace Dorladex.ViewModels.Support
{
	public class SupportInputViewModel : ViewModel
	{
		private ICommand commandCancel;
		private ICommand commandSubmit;
		private string message;

		public SupportInputViewModel()
		{
			this.commandCancel = new Command(Cancel);
			this.commandSubmit = new Command(Submit);
		}

		public ICommand CancelCommand
		{
			get { return this.commandCancel; }
		}

		public ICommand SubmitCommand
		{
			get { return this.commandSubmit; }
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
			this.message = GetParameter("Message");
			OnPropertyChanged(string.Empty);
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// CanSubmit depends only on Message, so it is re-announced after every notification.
			base.OnPropertyChanged("CanSubmit");
		}

		protected override void OnWillBeDisposed()
		{
			// Passes the unsent text to the cancel callback even when the popup is torn down
			// without Cancel being used.
			InvokeCancelCallback(this.message);
		}

		private void Cancel()
		{
			InvokeCancelCallback(this.message);
			this.Navigator.Back();
		}

		private void Submit()
		{
			InvokeCallback(this.message);
			this.Navigator.Back();
		}
	}
}
