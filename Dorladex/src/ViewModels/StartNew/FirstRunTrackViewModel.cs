/*
 * First-run track step whose Next branches on a split-test group: the payday group saves Payday
 * progress and opens biller linking, others save PickBillers progress and open bill configuration.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunTrackViewModel : ViewModel
	{
		private readonly ICommand nextCommand;

		public FirstRunTrackViewModel()
		{
			nextCommand = new Command(Next);
		}

		public ICommand NextCommand
		{
			get { return nextCommand; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnFirstRunTrackViewed();

			Client.LoadBillers((error) => { });
		}

		private void Next()
		{
			if (HasSplitTestGroup(SplitTestGroups5.Herc2PaydayHorizontal))
			{
				Client.UpdateSettings(firstRunProgress: FirstRunProgress.Payday);
				Navigator.FirstRunLinkBillers();
			}
			else
			{
				Client.UpdateSettings(firstRunProgress: FirstRunProgress.PickBillers);
				// A value like "1,15" becomes days [1, 15]; a missing parameter passes null, and a
				// non-numeric entry makes Int32.Parse throw.
				var paydays = GetParameter("PaydayDays");
				if (paydays != null)
				{
					var days = paydays
						.Split(',')
						.Select(d => Int32.Parse(d))
						.ToArray();
					Navigator.FirstRunConfigureBills(days);
				}
				else
				{
					Navigator.FirstRunConfigureBills(null);
				}
			}
		}
	}
}
