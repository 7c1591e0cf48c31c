/*
 * Lists support cases as ViewSupportCaseViewModel rows and opens a case when one is selected. The
 * rows are built over Client.SupportCases, filtered on each case's Status.IsClosed(). On
 * initialization it asks the client to refresh the cases, and it re-raises all properties when the
 * list changes or the refresh finishes.
 */
using Dorladex.Collections;
using Dorladex.Models;
using System.Windows.Input;

namespace Dorladex.ViewModels.Support
{
	public class ViewSupportCasesViewModel : ViewModel
	{
		private readonly ICommand selectCommand;
		private FilteredProjectedObservableCollection<SupportCase, ViewSupportCaseViewModel> items;

		public ViewSupportCasesViewModel()
		{
			this.selectCommand = new Command<ViewSupportCaseViewModel>(Select);
		}

		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
		}

		public System.Collections.ObjectModel.ObservableCollection<ViewSupportCaseViewModel> Items
		{
			get { return this.items; }
		}

		protected override void OnInitialized()
		{
			base.IsBusy = true;
			this.items = new FilteredProjectedObservableCollection<SupportCase, ViewSupportCaseViewModel>(Client.SupportCases, c => c.Status.IsClosed(), c => new ViewSupportCaseViewModel(c));
			this.items.CollectionChanged += OnSupportCasesCollectionChanged;
			Client.RefreshSupportCases(error =>
			{
				// Busy is cleared whether or not the refresh failed, and no error is shown.
				base.IsBusy = false;
				OnPropertyChanged(string.Empty);
			});

			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			base.OnDisposed();
		}

		private void Select(ViewSupportCaseViewModel model)
		{
			this.Navigator.ViewSupportCase(model.SupportCase, false);
		}

		private void OnSupportCasesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}
	}
}
