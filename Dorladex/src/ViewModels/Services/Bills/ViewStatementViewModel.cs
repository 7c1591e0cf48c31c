/*
 * Loads one biller statement into a local file path for display and lets the user share that file.
 * BillerId and DocumentId come from navigation parameters. IsLoading covers the load, and Share
 * passes on whatever path the load produced.
 */
using Dorladex.Apps;
using Dorladex.Resources;

using System.Windows.Input;

namespace Dorladex.ViewModels.Services.Bills
{
	public class ViewStatementViewModel : ViewModel
	{
		private string billerId;
		private string documentId;

		private string filePath;
		private bool isLoading;

		private readonly ICommand shareCommand;

		public ViewStatementViewModel()
		{
			this.shareCommand = new Command(Share);
		}

		public string FilePath
		{
			get
			{
				return this.filePath;
			}
			set
			{
				if (this.filePath != value)
				{
					this.filePath = value;
					OnPropertyChanged("FilePath");
				}
			}
		}

		public bool IsLoading
		{
			get
			{
				return this.isLoading;
			}
			private set
			{
				if (this.isLoading != value)
				{
					this.isLoading = value;
					OnPropertyChanged("IsLoading");
				}
			}
		}

		public ICommand ShareCommand
		{
			get { return this.shareCommand; }
		}

		protected override void OnInitialized()
		{
			this.billerId = GetParameter("BillerId");
			this.documentId = GetParameter("DocumentId");
			this.IsLoading = true;

			Client.LoadStatement(this.billerId, this.documentId, (filePath, error) =>
			{
				// On error the screen shows the message and then goes back. IsLoading is left set,
				// because the screen is closing.
				if (error != null)
				{
					MessageBox.ShowError(error, Navigator.Back);
					return;
				}

				this.FilePath = filePath;
				this.IsLoading = false;
			});
		}

		private void Share()
		{
			// FilePath stays null until the load callback sets it, so sharing before then passes
			// null.
			this.Apps.ShareToApp(AppType.FilePicker, Strings.StatementShareTitle, this.FilePath);
		}
	}
}
