/*
 * First-run notifications step: initialization logs a view, and Next saves notifications progress
 * to settings before navigating to notification configuration.
 */
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunNotificationsViewModel : ViewModel
	{
		private readonly ICommand nextCommand;

		public FirstRunNotificationsViewModel()
		{
			nextCommand = new Command(Next);
		}

		public ICommand NextCommand
		{
			get { return nextCommand; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnFirstRunNotificationsViewed();
		}

		private void Next()
		{
			Client.UpdateSettings(firstRunProgress: FirstRunProgress.Notifications);
			Navigator.FirstRunConfigureNotifications();
		}
	}
}
