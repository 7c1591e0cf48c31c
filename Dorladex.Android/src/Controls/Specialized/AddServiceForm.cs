using Dorladex.Data;
using Dorladex.Resources;

namespace Dorladex.Controls.Specialized
{
	/// <summary>
	/// The add-service form in its plain look (IsBranded stays false), as the add and update
	/// biller screens use it: the switch link is the "switch command", and the account command
	/// opens the help on the account's details from the link under the add button.
	/// </summary>
	internal class AddServiceForm : AddServiceBrandedForm
	{
		public AddServiceForm()
		{
			IsAddCommandEnabled = true;
		}

		public ICommand AccountCommand
		{
			get { return ForgetPasswordCommand; }
			set
			{
				ForgetPasswordCommand = value;
				ForgetPasswordText = value != null ? Strings.AddBillerNeedMoreHelp : null;
			}
		}

		public bool IsSwitchCommandVisible
		{
			get { return IsSwitchVisible; }
			set { IsSwitchVisible = value; }
		}

		public Binding IsSwitchCommandVisibleBinding
		{
			get { return IsSwitchVisibleBinding; }
			set { IsSwitchVisibleBinding = value; }
		}
	}
}
