/*
 * Backs a notification-settings help screen whose only command, CloseCommand, navigates back.
 */
using Dorladex.Models;

namespace Dorladex.ViewModels.Help
{
	public class NotificationSettingsHelpViewModel : ViewModel
	{
		#region Fields
		
		private readonly ICommand closeCommand;
		
		#endregion
		#region Constructors
		
		public NotificationSettingsHelpViewModel()
			: base()
		{
			this.closeCommand = new Command(this.Close);
		}
		#endregion
		#region Properties

		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
		}
		#endregion
		#region Handlers
		
		private void Close()
		{
			this.Navigator.Back();
		}
		#endregion
	}
}
