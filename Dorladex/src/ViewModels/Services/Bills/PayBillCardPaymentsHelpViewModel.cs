/*
 * Backs a help screen about card payments with two bindable commands: one goes back to the
 * previous screen and the other opens a fixed help topic through the navigator.
 */
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services.Bills
{
	public class PayBillCardPaymentsHelpViewModel
		: ViewModel
	{
		private readonly ICommand closeCommand;
		private readonly ICommand learnMoreCommand;

		public PayBillCardPaymentsHelpViewModel()
		{
			closeCommand = new Command (Close);
			learnMoreCommand = new Command (LearnMore);
		}

		public ICommand CloseCommand 
		{ 
			get { return closeCommand; }
		}
		public ICommand LearnMoreCommand { 
			get { return learnMoreCommand; }
		}

		void Close ()
		{
			Navigator.Back ();
		}

		void LearnMore ()
		{
			Navigator.ViewHelpTopic (new HelpTopic {
				Id = "7496c48f79b54bbcb54abdfea612311e"
			});
		}
	}
}
