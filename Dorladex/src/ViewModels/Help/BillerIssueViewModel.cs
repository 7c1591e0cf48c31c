/*
 * Shows one biller issue, found from the RecordID and BillerIssueID view parameters, with close,
 * link, subscribe-toggle and help commands. OnInitialized loads the issue, keeps it in billerIssue
 * and subscribes to its changes, then forces a refresh. A successful refresh re-raises every
 * property and starts MarkAsRead, which waits one second before telling the client the issue was
 * read. Until the load returns, every issue-backed property reports null or false. Every client
 * callback clears IsBusy, then does nothing more once the view model is disposed.
 */
using System;
using System.ComponentModel;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Help
{
	public class BillerIssueViewModel : ViewModel
	{
		#region Fields
		
		private readonly ICommand closeCommand;
		private readonly ICommand navigateCommand;
		private readonly ICommand subscribeCommand;
		private readonly ICommand helpCommand;
		/// <summary>
		/// Stays null until the load callback stores a result, which is why the property getters
		/// use null checks.
		/// </summary>
		private BillerIssue billerIssue;
		/// <summary>
		/// Set once the read request is sent and never cleared, so a failed request is not retried.
		/// </summary>
		private Boolean markedAsRead;
		/// <summary>
		/// True while a deferred mark-as-read is pending, so repeated successful refreshes schedule
		/// at most one.
		/// </summary>
		private Boolean markAsReadScheduled;
		private Logo logo;
		private Boolean logoLoading;
		
		#endregion
		#region Constructors
		
		public BillerIssueViewModel()
			: base()
		{
			this.closeCommand = new Command(this.Close);
			this.navigateCommand = new Command<String>(this.Navigate);
			this.subscribeCommand = new Command(this.Subscribe);
			this.helpCommand = new Command(this.Help);
		}
		#endregion
		#region Properties
		
		public String Id
		{
			get { return this.billerIssue?.Id; }
		}
		
		public String Title
		{
			get { return Strings.BillerIssueTitle; }
		}
		
		public String RecordName
		{
			get { return this.billerIssue?.RecordName; }
		}
		
		public String Content
		{
			get { return this.billerIssue?.Content; }
		}
		
		public String Summary
		{
			get { return this.billerIssue?.Summary; }
		}
		
		public Boolean IsOpen
		{
			get { return this.billerIssue != null && this.billerIssue.Status == BillerIssueStatus.Open; }
		}
		
		public Boolean IsSubscribed
		{
			get { return this.billerIssue != null && this.billerIssue.Subscribed; }
		}
		
		public String SubscribeActionText
		{
			get
			{
				// The action text offers the opposite of the current state: "notify" when not
				// subscribed, "stop notifying" when subscribed.
				if (!this.IsSubscribed)
					return Strings.CommandBillerIssueNotify;
				
				return Strings.CommandBillerIssueStopNotify;
			}
		}
		
		public Logo Logo
		{
			get
			{
				// Makes no request before the issue has loaded. After the load, the refresh raises
				// every property, so bindings read Logo again and start the request then.
				if (this.logo == null && this.billerIssue != null && !this.logoLoading && !this.IsDisposed)
				{
					this.logoLoading = true;
					Client.LoadLogo
					(
						this.billerIssue.RecordId,
						(logo) =>
						{
							this.logoLoading = false;
							this.Logo = logo;
						}
					);
				}
				
				return this.logo;
			}
			private set
			{
				if (this.logo != value)
				{
					if (this.logo != null)
					{
						this.logo.PropertyChanged -= this.OnLogoPropertyChanged;
					}
					
					this.logo = value;
					
					if (this.logo != null)
					{
						this.logo.PropertyChanged += this.OnLogoPropertyChanged;
					}
					
					this.OnPropertyChanged("Logo");
				}
			}
		}
		
		public Boolean IsReady
		{
			get { return this.billerIssue != null && this.billerIssue.Detailed; }
		}
		
		public ICommand CloseCommand
		{
			get { return this.closeCommand; }
		}
		
		public ICommand NavigateCommand
		{
			get { return this.navigateCommand; }
		}
		
		public ICommand SubscribeCommand
		{
			get { return this.subscribeCommand; }
		}
		
		public ICommand HelpCommand
		{
			get { return this.helpCommand; }
		}
		#endregion
		#region Methods

		protected override void OnInitialized()
		{
			var recordId = this.GetParameter("RecordID");
			var billerIssueId = this.GetParameter("BillerIssueID");
			
			
			this.IsBusy = true;
			Client.LoadBillerIssue
			(
				recordId,
				billerIssueId,
				(issue) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					// A missing issue is only logged. billerIssue stays null, so the view keeps
					// showing empty values and IsReady stays false.
					if (issue == null)
					{
						this.LogWarning("Issue not available. BillerIssueID={0}", billerIssueId);
						return;
					}
					
					this.Analytics.OnBillerIssueViewed(issue);
					
					this.billerIssue = issue;
					this.billerIssue.PropertyChanged += this.OnBillerIssuePropertyChanged;
					
					// The refresh is always forced here, even if a cached detailed copy of the
					// issue already exists.
					this.Refresh(true);
				}
			);
			
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			if (this.billerIssue != null)
			{
				this.billerIssue.PropertyChanged -= this.OnBillerIssuePropertyChanged;
				this.billerIssue = null;
			}
			
			base.OnDisposed();
		}
		
		private void Refresh(bool force)
		{
			this.IsBusy = true;
			Client.RefreshBillerIssue
			(
				force,
				this.billerIssue.RecordId,
				this.billerIssue.Id,
				(error) =>
				{
					this.IsBusy = false;
					if (this.IsDisposed)
						return;
					
					if (error != null)
					{
						// An error is shown only when no detailed copy exists; if cached detail is
						// already on screen, the failure is silent.
						if (!this.billerIssue.Detailed)
						{
							MessageBox.ShowError(error);
						}
					}
					else
					{
						// An empty property name tells bindings that every property may have
						// changed.
						this.OnPropertyChanged("");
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
					// If the view is disposed or in the background when the second ends, nothing
					// is sent. The scheduled flag is cleared, so a later successful refresh can
					// schedule it again.
					if (this.IsDisposed || this.IsInBackground)
						return;
					
					// Set before the request is sent, so another refresh cannot start a second
					// request while this one is pending.
					this.markedAsRead = true;
					Client.MarkBillerIssueAsRead
					(
						this.billerIssue,
						(error) =>
						{
							if (this.IsDisposed)
								return;
							
							if (error != null)
							{
								this.LogWarning("Unable to mark biller issue as read. BillerIssueID={0}", this.billerIssue.Id);
							}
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
			this.Navigator.ViewNavigationUri(path, false);
		}
		
		private void Subscribe()
		{
			this.IsBusy = true;
			// Toggles the subscription according to the current Subscribed state; on success all
			// properties are re-raised, so IsSubscribed and SubscribeActionText update.
			if (this.IsSubscribed)
			{
				Client.UnsubscribeBillerIssue
				(
					this.billerIssue.RecordId,
					this.billerIssue.Id,
					(error) =>
					{
						this.IsBusy = false;
						if (this.IsDisposed)
							return;
						
						if (error != null)
						{
							MessageBox.ShowError(error);
							return;
						}
						
						this.OnPropertyChanged("");
					}
				);
			}
			else
			{
				Client.SubscribeBillerIssue
				(
					this.billerIssue.RecordId,
					this.billerIssue.Id,
					(error) =>
					{
						this.IsBusy = false;
						if (this.IsDisposed)
							return;
						
						if (error != null)
						{
							MessageBox.ShowError(error);
							return;
						}
						
						this.OnPropertyChanged("");
					}
				);
			}
		}
		
		private void Help()
		{
			this.Navigator.ViewHelpTopicPopup("7a6e753e105042d1a7b3e276fc2f4dfd");
		}

		/// <summary>
		/// Only Summary, Content and Detailed are forwarded; Detailed drives IsReady.
		/// </summary>
		private void OnBillerIssuePropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Summary":
				{
					this.OnPropertyChanged("Summary");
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
		
		private void OnLogoPropertyChanged(Object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
				{
					this.OnPropertyChanged("Logo");
					break;
				}
			}
		}
		#endregion
	}
}
