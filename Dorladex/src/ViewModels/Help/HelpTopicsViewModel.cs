/*
 * Lists help topics of the type given by the "Type" view parameter, as a list of categories or as
 * topics within one category. OnInitialized subscribes to local settings, loads topics, builds the
 * list, then refreshes. The refresh is forced only if the load failed; the refresh command always
 * forces one. Each refresh result updates the error and completed flags and rebuilds items from
 * Client.HelpTopics. Readiness, error and empty states all come from those flags and the current
 * items. Most changes re-raise every property. Disposing clears the flags and the items.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Help
{
	public class HelpTopicsViewModel : ViewModel
	{
		#region Fields
		
		private readonly ICommand refreshCommand;
		private readonly ICommand selectCommand;
		private readonly ICommand supportCommand;
		private ObservableCollection<HelpTopicsItemViewModel> items;
		/// <summary>
		/// These two flags are set as a pair by each refresh result: error gives errored true and
		/// completed false, success gives the reverse.
		/// </summary>
		private bool refreshErrored;
		private bool refreshCompleted;
		/// <summary>
		/// Set when the first load returns and cleared on disposal.
		/// </summary>
		private bool isReady;
		
		#endregion
		#region Constructors
		
		public HelpTopicsViewModel()
			: base()
		{
			this.refreshCommand = new Command(this.RefreshHelpTopics);
			this.selectCommand = new Command<HelpTopicsItemViewModel>(this.SelectHelpTopic);
			this.supportCommand = new Command(this.Support);
		}
		
		#endregion
		#region Properties
		
		public bool IsCategories
		{ 
			get 
			{
				// Category rows are built from a string and carry no HelpTopic, so the first item
				// tells which kind of list is shown; a null or empty list also counts as
				// categories.
				return (
					items == null ||
					items.Count == 0 ||
					items[0].HelpTopic == null
				);
			}
		}
		
		public string Description
		{
			get
			{
				// A message appears only for an existing empty list. An error takes precedence
				// over "no topics", and a refresh still in progress gives a single space.
				if (items != null && items.Count == 0)
				{
					if (refreshErrored)
					{
						return Strings.HelpTopicsError;
					}
					else if (refreshCompleted)
					{
						return Strings.HelpTopicsNone;
					}
				}
				
				return " ";
			}
		}
		
		public bool IsReady
		{
			get
			{
				// Ready after a failed refresh, or after the first load once a last-refreshed
				// value is recorded in local settings.
				return 
					(refreshErrored) ||
					(isReady && !Client.LocalSettings.HelpTopicsLastRefreshed.IsEmpty());
			}
		}
		
		public bool IsError
		{
			get { return refreshErrored; }
		}
		
		public bool IsEmpty
		{
			// items is checked for null because a failed refresh makes IsReady true before the
			// first load has built it.
			get { return this.IsReady && this.items != null && this.items.Count == 0; }
		}
		
		public bool IsNotEmpty
		{
			get { return this.IsReady && this.items != null && this.items.Count > 0; }
		}
		
		public ObservableCollection<HelpTopicsItemViewModel> Items
		{
			get { return this.items; }
		}
		
		public ICommand RefreshCommand
		{
			get { return this.refreshCommand; }
		}
		
		public ICommand SelectCommand
		{
			get { return this.selectCommand; }
		}
		
		public ICommand SupportCommand
		{
			get { return this.supportCommand; }
		}
		
		#endregion
		
		public HelpTopicType HelpTopicType
		{
			get
			{
				if (this.HasParameter("Type"))
				{
					// The parameter is read as an integer and cast to the enum; without it, Help
					// topics are listed.
					return (HelpTopicType)this.GetParameterAsInt32("Type");
				}
				
				return HelpTopicType.Help;
			}
		}
		
		
		#region Methods
		
		protected override void OnInitialized()
		{
			this.Analytics.OnHelpTopicsViewed(this.HelpTopicType);
			
			Client.LocalSettings.PropertyChanged += this.OnLocalSettingsPropertyChanged;
			this.IsBusy = true;
			
			Client.LoadHelpTopics
			(
				(error) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					this.isReady = true;
					
					// Forces a refresh only when the local load failed. The list is still built
					// right away from whatever topics are already available.
					this.Refresh(error != null);
					this.PopulateHelpTopics();
					
					this.OnPropertyChanged("");
				}
			);
		}
		
		protected override void OnDisposed()
		{
			Client.LocalSettings.PropertyChanged -= this.OnLocalSettingsPropertyChanged;
			
			if (this.items != null)
			{
				this.items.CollectionChanged -= this.OnHelpTopicCollectionChanged;
				(this.items as IDisposable)?.Dispose();
				this.items = null;
			}
			
			this.isReady = false;
			this.refreshErrored = false;
			this.refreshCompleted = false;
			
			base.OnDisposed();
		}
		
		private void Refresh(bool force)
		{
			this.IsBusy = true;

			var handler = new Action<ServiceError>
			(
				(error) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					if (error != null)
					{
						// The error is shown to the user only for forced refreshes, so a
						// background refresh fails quietly and only the flags change.
						if (force)
						{
							MessageBox.ShowError(error);
						}
						
						this.refreshErrored = true;
						this.refreshCompleted = false;
					}
					else
					{
						this.refreshErrored = false;
						this.refreshCompleted = true;
					}
					
					// Rebuilds items on both success and failure, so the list always reflects the
					// client's current topics.
					this.PopulateHelpTopics();
					this.OnPropertyChanged("");
				}
			);

			Client.RefreshHelpTopics(force, handler);
		}

		private void PopulateHelpTopics()
		{
			// An empty Category parameter means the top-level view; a set one selects the category
			// to list.
			var category = this.GetParameter("Category");
			var all = Client.HelpTopics;
			// Takes the distinct, non-empty categories of the current type and sorts them;
			// uncategorized topics add no entry here.
			var categories =
				(
					from t in
						(
							from t in all
							where t.Type == this.HelpTopicType
							select t.Category
							
						).Distinct()
					where !String.IsNullOrEmpty(t)
					orderby t
					select t
				).ToList();
			
			// Category rows appear only at the top level and only when there is more than one
			// category; with one or none, the topics are listed directly.
			if (String.IsNullOrEmpty(category) && categories.Count > 1)
			{
				// Moves "Other" to the end, and adds it even when absent. Example: ["Billing",
				// "Payments"] becomes ["Billing", "Payments", "Other"].
				categories.Remove("Other");
				categories.Add("Other");
				
				
				this.items = new ProjectedObservableCollection<String, HelpTopicsItemViewModel>
				(
					categories,
					(c) => new HelpTopicsItemViewModel(c)
				);
				return;
			}
			
			this.items = new FilteredProjectedObservableCollection<HelpTopic, HelpTopicsItemViewModel>
			(
				all,
				(t) =>
				{
					if (t.Type != this.HelpTopicType)
						return false;
					
					// With several categories, only topics of the requested category match, and
					// uncategorized topics match "Other". With one or no category, every topic of
					// the type matches, whatever the Category parameter says.
					if (categories.Count > 1)
					{
						if (String.IsNullOrEmpty(t.Category) && category == "Other")
							return true;
					
						return t.Category == category;
					}
					
					return true;
				},
				(t) => new HelpTopicsItemViewModel(t)
			);
		}

		#endregion
		#region Handlers

		private void RefreshHelpTopics()
		{
			this.Refresh(true);
		}
		
		private void SelectHelpTopic(HelpTopicsItemViewModel model)
		{
			var topic = model.HelpTopic;
			if (topic != null)
			{
				this.Analytics.OnHelpTopicsViewHelpTopic(topic);
				this.Navigator.ViewHelpTopic(topic);
			}
			else
			{
				// A category row opens a new topics view for the same type, filtered to that
				// category.
				this.Navigator.ViewHelpTopics(this.HelpTopicType, model.Category);
			}
		}
		
		private void Support()
		{
			this.Navigator.ViewSupport();
		}
		
		private void OnHelpTopicCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
		{
			this.OnPropertyChanged("");
		}
		
		private void OnLocalSettingsPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "HelpTopicsLastRefreshed":
				{
					this.OnPropertyChanged("");
					break;
				}
			}
		}
		
		#endregion
	}
}
