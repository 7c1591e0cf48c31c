/*
 * First-run intro step: when initialized it logs a view and starts loading billers and suggested
 * records, discarding both callbacks, and Next saves the billers-feature progress before opening
 * the all-billers picker.
 */
using System.Windows.Input;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunGetOrganizedViewModel : ViewModel
	{
		private readonly ICommand nextCommand;

		public FirstRunGetOrganizedViewModel()
		{
			nextCommand = new Command(Next);
		}

		public ICommand NextCommand
		{
			get { return nextCommand; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnFirstRunGetOrganizedViewed();

			Client.LoadBillers((ServiceError e) => { });
			Client.LoadSuggestedRecords((r, e) => { });
		}

		private void Next()
		{
			Client.UpdateSettings(firstRunProgress: FirstRunProgress.BillersFeature);
			Navigator.FirstRunPickBillersAll();
		}
	}
}
