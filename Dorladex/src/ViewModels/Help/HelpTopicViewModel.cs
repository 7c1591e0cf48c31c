/*
 * Shows one help topic, found from the TopicID view parameter. Its button colors also come
 * straight from view parameters. OnInitialized loads the topic, stores and subscribes to it, and
 * re-raises every property so the loaded content shows at once. It then refreshes, forcing a
 * refresh only when a "Refresh" parameter is present. A successful refresh starts a mark-as-read
 * one second later, and analytics records completion only when that call succeeds. Links to paths
 * starting with "/support" open the support tree for the current topic; other links go to their
 * URI.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;

namespace Dorladex.ViewModels.Help
{
	public class HelpTopicViewModel : ViewModel
	{
		#region Fields
		
		private readonly ICommand closeCommand;
		private readonly ICommand navigateCommand;
		private HelpTopic topic;
		/// <summary>
		/// Set once the read request is sent and never cleared, so each topic is marked at most
		/// once per view model, even if that request fails.
		/// </summary>
		private Boolean markedAsRead;
		private Boolean markAsReadScheduled;
		
		#endregion
		#region Constructors
		
		public HelpTopicViewModel()
			: base()
		{
			this.closeCommand = new Command(this.Close);
			this.navigateCommand = new Command<String>(this.Navigate);
		}
		#endregion
		#region Properties
		
		public String Id
		{
			get { return this.topic?.Id; }
		}
		
		public String Title
		{
			get
			{
				// Uses the topic's own title first. An untitled topic gets a title from its type:
				// About topics get the about title, and all other types get the help title.
				if (this.topic != null)
				{
					if (!String.IsNullOrEmpty(this.topic.Title))
						return this.topic.Title;
					
					switch (this.topic.Type)
					{
						case HelpTopicType.About:
						{
							return Dorladex.Resources.Strings.AboutTitle;
						}
						case HelpTopicType.Help:
						default:
						{
							return Dorladex.Resources.Strings.HelpTitle;
						}
					}
				}
				
				// Returns a single space rather than null while nothing is loaded; Subject does
				// the same.
				return " ";
			}
		}
		
		public String Subject
		{
			get { return this.topic?.Subject ?? " "; }
		}
		
		public String Content
		{
			get { return this.topic?.Content;  }
		}
		
		public Boolean IsReady
		{
			get { return this.topic != null && this.topic.Detailed; }
		}
		
		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
		}
		
		public ICommand NavigateCommand
		{
			get { return this.navigateCommand; }
		}
		
		public String ButtonColor
		{
			get { return this.GetParameter("ButtonColor"); }
		}
		
		public String ButtonPressColor
		{
			get { return this.GetParameter("ButtonPressColor"); }
		}
		
		public String ButtonTextColor
		{
			get { return this.GetParameter("ButtonTextColor"); }
		}
		#endregion
		#region Methods

		protected override void OnInitialized()
		{
			var topicId = this.GetParameter("TopicID");
			
			this.IsBusy = true;
			Client.LoadHelpTopic
			(
				topicId,
				(topic) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					if (topic == null)
					{
						this.LogWarning("Help topic not available. TopicID={0}", topicId);
						return;
					}
					
					this.Analytics.OnHelpTopicViewed(topic);
					
					this.topic = topic;
					this.topic.PropertyChanged += this.OnHelpTopicPropertyChanged;
					
					// Raised before the refresh so a cached topic appears without waiting for the
					// network.
					this.OnPropertyChanged("");
					
					// Only the presence of the "Refresh" parameter is checked; its value is
					// ignored.
					var refresh = this.HasParameter("Refresh");
					this.Refresh(refresh);
				}
			);
			
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (this.topic != null)
			{
				this.topic.PropertyChanged -= this.OnHelpTopicPropertyChanged;
				this.topic = null;
			}
			
			base.OnDisposed();
		}

		private void Refresh(bool force)
		{
			this.IsBusy = true;
			Client.RefreshHelpTopic
			(
				force,
				this.topic.Id,
				(error) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					if (error != null)
					{
						// A refresh error is shown only when no detailed copy exists to display.
						if (!this.topic.Detailed)
						{
							MessageBox.ShowError(error);
						}
					}
					else
					{
						this.MarkAsRead();
					}
				}
			);
		}
		
		private void MarkAsRead()
		{
			if (this.markedAsRead || this.markAsReadScheduled)
				return;
			
			this.markAsReadScheduled = true;
			this.Defer
			(
				TimeSpan.FromSeconds(1),
				() =>
				{
					this.markAsReadScheduled = false;
					// If the view is disposed or sent to the background during the one-second
					// wait, nothing is sent. The scheduled flag is cleared first, so a later
					// refresh can try again.
					if (this.IsDisposed || this.IsInBackground)
						return;
					
					this.markedAsRead = true;
					Client.MarkHelpTopicAsRead
					(
						this.topic,
						(error) =>
						{
							if (this.IsDisposed)
								return;
							
							if (error != null)
							{
								this.LogWarning("Unable to mark help topic as read. TopicID={0}", this.topic.Id);
								return;
							}
							
							this.Analytics.OnReadHelpTopicCompleted();
						}
					);
				}
			);
		}
		
		#endregion
		#region Handlers
		
		private void Close()
		{
			this.Navigator.Back();
		}
		
		private void Navigate(String path)
		{
			// Checks the prefix only, so "/support" and "/support/anything" both open the support
			// tree with the current topic.
			if (path.StartsWith("/support"))
			{
				this.Navigator.ViewSupportTree(this.topic);
				return;
			}
			
			this.Navigator.ViewNavigationUri(path, false);
		}

		private void OnHelpTopicPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Subject":
				{
					this.OnPropertyChanged("Subject");
					break;
				}
				
				case "Content":
				{
					this.OnPropertyChanged("Content");
					break;
				}
				
				case "Detailed":
				{
					this.OnPropertyChanged("IsReady");
					break;
				}
			}
		}
		#endregion
	}
}
