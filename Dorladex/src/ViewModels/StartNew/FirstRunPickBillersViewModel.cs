/*
 * First-run screen with one category section per manual biller in the Bills, BillsFinance or Loans
 * categories. Loading billers and then suggested records builds the sections; Next either opens
 * search once when no non-manual biller exists in those categories, or saves progress and moves
 * on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.StartNew
{
	public class FirstRunPickBillersViewModel : ViewModel
	{
		private readonly ICommand nextCommand;
		private FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel> categories;
		private bool isSearchShown;

		public FirstRunPickBillersViewModel()
		{
			nextCommand = new Command(Next);
		}

		public ICommand NextCommand
		{
			get { return nextCommand; }
		}

		public ObservableCollection<FirstRunPickBillersCategoryViewModel> Items
		{
			get { return categories; }
		}

		protected override void OnInitialized()
		{
			Analytics.OnFirstRunPickBillersViewed();
			Client.LoadBillers((error1) =>
			{
				if (IsDisposed)
				{
					return;
				}
				Client.LoadSuggestedRecords((records, error2) =>
				{
					IsBusy = false;

					if (IsDisposed)
					{
						return;
					}
					// A failed load still builds sections, holding only existing billers and the
					// search row.
					if (records == null)
					{
						records = new SuggestedRecordCollection();
					}

					// The projection follows Client.Suggestions, so matching manual billers each
					// get a section, all sharing the same records and putting search first.
					categories = new FilteredProjectedObservableCollection<Biller, FirstRunPickBillersCategoryViewModel>(
						Client.Suggestions,
						b => b.Type == BillerType.Manual && (b.Category == BillerCategory.Bills ||
							b.Category == BillerCategory.BillsFinance || b.Category == BillerCategory.Loans),
						b => new FirstRunPickBillersCategoryViewModel(b, records, false)
					);

					OnPropertyChanged("");
				});
			});
		}

		protected override void OnDisposed()
		{
			if (categories != null)
			{
				categories.Dispose();
				categories = null;
			}

			base.OnDisposed();
		}

		private void Next()
		{
			var count = Client.Billers
				.Where(b => b.Type != BillerType.Manual && (b.Category == BillerCategory.Bills ||
					b.Category == BillerCategory.BillsFinance || b.Category == BillerCategory.Loans))
				.Count();

			// Example: with zero picked billers, the first Next runs Select on the first section's
			// first row, which is its search row, so search opens; a second press proceeds.
			if (count == 0 && !isSearchShown && categories != null)
			{
				isSearchShown = true;

				var category = categories[0];
				category.SelectCommand.Execute(category.Items[0]);
				return;
			}

			Client.UpdateSettings(firstRunProgress: FirstRunProgress.LinkBillers);
			Analytics.OnFirstRunPickBillersCompleted(count);
			Navigator.FirstRunPickBillersLocal();
		}
	}
}
