/*
 * Lists the documents of one sub-service of a biller, with commands to open one or all of them.
 * Populate loads the biller from ServiceID, looks up the sub-service from SubServiceID, and builds
 * documents. That collection is a live filtered view of the biller's documents, projected into
 * SubServiceDocumentViewModel items. Changes to the biller, the sub-service or that collection
 * raise a change for every property. OnDisposed detaches the handlers and disposes the collection.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

using Dorladex.Collections;
using Dorladex.Models;

namespace Dorladex.ViewModels.Services.SubServices
{
	public class SubServiceStatementsViewModel : ViewModel
	{
		private readonly ICommand selectCommand;
		private readonly ICommand viewAllCommand;

		private Biller biller;
		private SubService sub;

		private FilteredProjectedObservableCollection<Document, SubServiceDocumentViewModel> documents;

		public SubServiceStatementsViewModel()
		{
			// The command receives the tapped item view model and opens the Document it wraps.
			this.selectCommand = new Command<SubServiceDocumentViewModel>(model => ViewDocument(model.Document));
			this.viewAllCommand = new Command(ViewAll);
		}

		#region Properties
		public ICommand SelectCommand
		{
			get
			{
				return selectCommand;
			}
		}

		public ICommand ViewAllCommand
		{
			get
			{
				return viewAllCommand;
			}
		}

		public Biller Biller
		{
			get
			{
				return biller;
			}
		}

		public string BillerName
		{
			get
			{
				if (biller != null)
				{
					return biller.Name;
				}

				return null;
			}
		}

		public string ServiceWebsiteUrl
		{
			get
			{
				if (biller != null)
				{
					return biller.GetWebsiteUrl();
				}

				return null;
			}
		}

		public bool HasItems
		{
			get
			{
				// HasItems and IsEmpty are complements; a null collection before loading counts as
				// empty.
				return documents != null && documents.Count > 0;
			}
		}

		public ObservableCollection<SubServiceDocumentViewModel> Items
		{
			get
			{
				return documents;
			}
		}

		public bool IsSectionVisible
		{
			get
			{
				// Visible once the sub-service is loaded and not hidden, and it has at least one
				// document.
				return sub != null && !sub.Hidden && HasItems;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return documents == null || documents.Count == 0;
			}
		}
		#endregion

		#region Events
		protected override void OnDisposed()
		{
			if (biller != null)
			{
				biller.PropertyChanged -= OnBillerPropertyChanged;
				biller = null;
			}

			if (sub != null)
			{
				sub.PropertyChanged -= OnSubServicePropertyChanged;
				sub = null;
			}

			if (documents != null)
			{
				documents.CollectionChanged -= OnDocumentsCollectionChanged;
				// The collection was created by this view model in Populate, so it is disposed
				// here.
				documents.Dispose();
				documents = null;
			}

			base.OnDisposed();
		}

		protected override void OnInitialized()
		{
			Populate();

			base.OnInitialized();
		}
		#endregion

		#region Methods
		private void Populate()
		{
			var serviceId = GetParameter("ServiceID");

			Client.LoadService(serviceId, biller =>
			{
				// The callback may arrive after disposal, and its result is then dropped; nothing
				// is subscribed or built without a matching sub-service.
				if (biller != null && !IsDisposed)
				{
					this.biller = biller;
					this.sub = biller.GetSubServiceById(GetParameter("SubServiceID"));

					if (this.sub != null)
					{
						this.biller.PropertyChanged += OnBillerPropertyChanged;

						this.sub.PropertyChanged += OnSubServicePropertyChanged;

						// The filter compares against this.sub.Id, so only documents of this
						// sub-service become items, each wrapped in a new
						// SubServiceDocumentViewModel.
						this.documents = new FilteredProjectedObservableCollection<Document, SubServiceDocumentViewModel>(this.biller.Documents, d => d.SubServiceId == this.sub.Id, d => new SubServiceDocumentViewModel(d));
						this.documents.CollectionChanged += OnDocumentsCollectionChanged;

						// An empty name signals that all properties changed, so Items, HasItems,
						// IsEmpty and visibility rebind at once.
						OnPropertyChanged(string.Empty);
					}
				}
			});
		}

		/// <summary>
		/// Relies on Populate having set biller and sub before the command runs.
		/// </summary>
		private void ViewAll()
		{
			Navigator.ViewStatements(biller.Id, sub.Id);
		}

		private void ViewDocument(Document document)
		{
			Navigator.ViewStatement(biller.Id, document.Id);
		}
		#endregion

		#region Events
		private void OnBillerPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any biller property change refreshes all bindings, including BillerName and
			// ServiceWebsiteUrl.
			OnPropertyChanged(string.Empty);
		}

		private void OnSubServicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnDocumentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}
		#endregion
	}
}
