using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;

#if IOS
using UIKit;
#elif ANDROID
using Android.Views;
#endif

namespace Dorladex.ViewModels.Support
{
	public class SupportViewModel : ViewModel
	{

		private readonly ICommand refreshCommand;
		private readonly ICommand addMessageCommand;
		private readonly ICommand clearCommand;

		private FilteredProjectedObservableCollection<Message, SupportMessageViewModel> messages;
		private string message;

		private bool isReady;
		private bool refreshCompleted;
		private bool refreshErrored;
		private bool markAsReadScheduled;
		private bool saveMessageScheduled;
		private bool clearPending;
		private AgentImage agentImage;
		private bool agentImageLoading;

		public SupportViewModel()
		{
			addMessageCommand = new Command(AddMessage);
			clearCommand = new Command(Clear);
			refreshCommand = new Command(Refresh);
		}

		public ICommand AddMessageCommand
		{
			get { return addMessageCommand; }
		}

		public ICommand ClearCommand
		{
			get { return clearCommand; }
		}

		public ICommand RefreshCommand
		{
			get { return refreshCommand; }
		}

		public ObservableCollection<SupportMessageViewModel> Items
		{
			get { return messages; }
		}

		public bool IsEmpty
		{
			get { return IsReady && messages.Count == 0; }
		}

		public bool IsReady
		{
			get { return refreshErrored || (isReady && !Client.LocalSettings.MessagesLastRefreshed.IsEmpty()); }
		}

		public bool IsError
		{
			get { return refreshErrored; }
		}

		public bool IsVerified
		{
			get { return Client.Settings.IsVerified; }
		}

		public string Description
		{
			get
			{
				if (messages != null && messages.Count == 0)
				{
					if (refreshErrored)
						return Strings.SupportError;

					if (refreshCompleted)
						return Strings.SupportNone;
				}
				return null;
			}
		}

		public int MaxContentLength
		{
			get { return Dorladex.Models.Message.MaxContentLength; }
		}

		public int Count
		{
			get { return messages != null ? messages.Count : 0; }
		}

		public bool CanSubmit
		{
			get { return !string.IsNullOrEmpty(message) && !IsBusy && !IsDisposed; }
		}

	    public string LastAgentId
	    {
	        get
	        {
	            if (messages != null)
	            {
	                for (var i = messages.Count - 1; i >= 0; i--)
	                {
	                    var message = messages[i];
	                    if (message.Message.Type == MessageType.Incoming)
	                    {
	                        return message.SenderId;
	                    }
	                }
	            }

	            return null;
	        }
	    }

	    public AgentImage LastAgentImage
		{
			get
			{
				if (agentImage == null && !agentImageLoading && !IsDisposed)
				{
					var agentId = LastAgentId;
					if (!string.IsNullOrEmpty(agentId))
					{
						agentImageLoading = true;
						Client.LoadAgentImage(agentId, agentImage =>
						{
							agentImageLoading = false;
							LastAgentImage = agentImage;
						});
					}
				}
				return agentImage;
			}
			private set
			{
				if (agentImage != value)
				{
					if (agentImage != null)
						agentImage.PropertyChanged -= OnAgentImagePropertyChanged;

					agentImage = value;

					if (agentImage != null)
						agentImage.PropertyChanged += OnAgentImagePropertyChanged;
					OnPropertyChanged("LastAgentImage");
				}
			}
		}

		public string LastAgentName
		{
			get
			{
				if (messages != null)
				{
					for (var i = messages.Count - 1; i >= 0; i--)
					{
						var message = messages[i];
						if (message.Message.Type == MessageType.Incoming)
						{
							return message.SenderName;
						}
					}
				}
                return string.Format(Strings.SupportDorladex, Strings.SupportDorladexDefaultName);
			}
		}

		public string Message
		{
			get { return message; }
			set
			{
				if (message != value)
				{
					message = value;
					SaveMessage();
					OnPropertyChanged("Message");
				}
			}
		}

		private bool IsFromReview
		{
			get { return HasParameter("FromReview"); }
		}

	    private bool IsFromRemoval
	    {
	        get { return HasParameter("FromRemoval"); }
	    }

		public string Title
		{
			get { return Strings.SupportCaseDefaultTitle; }
		}

		protected override void OnInitialized()
		{
			this.Analytics.OnSupportViewed();
			Client.LocalSettings.PropertyChanged += OnLocalSettingsPropertyChanged;
			messages = new FilteredProjectedObservableCollection<Message, SupportMessageViewModel>(Client.Messages, m => !m.Rating, m => new SupportMessageViewModel(m));
			messages.CollectionChanged += OnMessageCollectionChanged;
			IsBusy = true;
			Client.LoadMessages(error =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;
				isReady = true;
				message = Client.LocalSettings.SupportMessage;
				var refresh = HasParameter("Refresh") || error != null;
				Refresh(refresh);
				OnPropertyChanged(string.Empty);
			});
			base.OnInitialized();
		}

		protected override void OnDisposed()
		{
			Client.LocalSettings.PropertyChanged -= OnLocalSettingsPropertyChanged;
			if (messages != null)
			{
				messages.CollectionChanged -= OnMessageCollectionChanged;
				messages.Dispose();
				messages = null;
			}
			isReady = false;
			refreshErrored = false;
			refreshCompleted = false;
			saveMessageScheduled = false;
			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			base.OnPropertyChanged("CanSubmit");
		}

		private void Refresh()
		{
			Refresh(true);
		}

		private void Refresh(bool force)
		{
			IsBusy = true;
			Client.RefreshMessages(force, error =>
			{
				IsBusy = false;
				if (IsDisposed)
					return;
				if (error != null)
				{
					if (force)
						MessageBox.ShowError(error);
					refreshCompleted = false;
					refreshErrored = true;
				}
				else
				{
					refreshCompleted = true;
					refreshErrored = false;
				}
				MarkAsRead();
				OnPropertyChanged(string.Empty);
			});
		}

        private bool HandleCommand()
		{
		    if (String.Equals(message, "!signout"))
		    {
                MessageBox.ConfirmSignOut(() => Navigator.SignOut(false));
		        return true;
		    }
			return false;
		}

		private void SaveMessage()
		{
			if (string.IsNullOrEmpty(message))
			{
				saveMessageScheduled = false;
				Client.UpdateLocalSettings(supportMessage:message);
				return;
			}

			if (saveMessageScheduled)
				return;
			saveMessageScheduled = true;

			Defer(TimeSpan.FromSeconds(2), () =>
			{
				if (!saveMessageScheduled)
					return;
				saveMessageScheduled = false;
				Client.UpdateLocalSettings(supportMessage:message);
			});
		}

		private void AddMessage()
		{
			Navigator.ViewSupportInputPopup(message,
				message =>
				{
					if (HandleCommand())
					{
						Message = string.Empty;
					}
					else
					{
						IsBusy = true;
						var source = MessageSource.Main;
						if(IsFromReview)
							source = MessageSource.RequestInfo;
                        else if(IsFromRemoval)
                            source = MessageSource.VoidActivity;
						Client.AddMessage(message, source, error =>
						{
							IsBusy = false;
							if (IsDisposed)
								return;
							if (error != null)
							{
								MessageBox.ShowError(error);
								return;
							}

							this.Analytics.OnAddMessageCompleted();
							Message = string.Empty;
						});
					}
				},
				message =>
				{
					if (!string.IsNullOrEmpty(message))
					{
						MessageBox.ShowConfirmation(Strings.Cancel, Strings.DiscardMessageConfirmation, Strings.CommandYes, Strings.CommandNo, confirm =>
						{
							if (!confirm)
							{
								this.message = message;
								AddMessage();
							}
							else
							{
								this.message = string.Empty;
							}
						});
					}
				});
		}

		private void Clear()
		{
			IsBusy = true;
			clearPending = true;
			Client.ClearMessages(error =>
			{
				IsBusy = false;
				clearPending = false;
				if (IsDisposed)
					return;
				if (error != null)
				{
					MessageBox.ShowError(error);
				}
			});
		}

		private void MarkAsRead()
		{
			if (markAsReadScheduled || clearPending)
				return;
			markAsReadScheduled = true;
			Defer(TimeSpan.FromSeconds(1), () =>
			{
				markAsReadScheduled = false;
				if (IsDisposed)
					return;
				if (clearPending)
					return;
				if (IsInBackground)
					return;
				if (messages != null && messages.Any(m => !m.IsRead))
				{
					Client.MarkMessagesAsRead(error =>
					{
						if (IsDisposed)
							return;
						if (error != null)
							LogWarning("Unable to mark messages as read.");
					});
				}
			});
		}

		#region Event Handlers

		private void OnMessageCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			OnMessagesChanged();
		}

		private void OnLocalSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			if (propertyName == "MessagesLastRefreshed")
			{
				OnMessagesChanged();
			}
		}

		private void OnMessagesChanged()
		{
			LastAgentImage = null;
			MarkAsRead();
			OnPropertyChanged(string.Empty);
		}

		private void OnAgentImagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			if (propertyName == "Data")
			{
				OnPropertyChanged("LastAgentImage");
			}
		}
		#endregion
	}
}
