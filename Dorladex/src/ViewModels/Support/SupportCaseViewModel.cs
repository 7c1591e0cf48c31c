/*
 * Drives the conversation screen of one support case, loaded by the "CaseID" parameter. Once
 * loaded, it mirrors the case's messages as SupportMessageViewModel items, watches the case and
 * the message list for changes, and refreshes the case when a support notification arrives. The
 * draft in Message is written through Client.UpdateLocalSettings with a two-second debounce and
 * flushed on disposal. A successful refresh schedules a debounced mark-as-read. Sending goes
 * through an input popup whose callbacks either post the text or offer to discard it.
 */
using Dorladex.Collections;
using Dorladex.Models;
using Dorladex.Resources;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Dorladex.ViewModels.Support
{
	public class SupportCaseViewModel : ViewModel
	{
		private readonly ICommand addMessageCommand;
		private SupportCase supportCase;
		private ProjectedObservableCollection<Message, SupportMessageViewModel> messages;
		private string message;
		private bool isReady;

		private bool markAsReadScheduled;
		private bool saveMessageScheduled;

		private AgentImage agentImage;
		private bool agentImageLoading;

		public SupportCaseViewModel()
		{
			this.addMessageCommand = new Command(AddMessage);
		}

		public ICommand AddMessageCommand
		{
			get { return this.addMessageCommand; }
		}

		public System.Collections.ObjectModel.ObservableCollection<SupportMessageViewModel> Messages
		{
			get { return this.messages; }
		}

		public string Title
		{
			get
			{
				if (this.supportCase != null)
				{
					string title = this.supportCase.Title;
					if (string.IsNullOrEmpty(title))
						title = Strings.SupportCaseDefaultTitle;
					return title;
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
			get { return (this.messages != null) ? this.messages.Count : 0; }
		}

		public bool CanSubmit
		{
			get { return !string.IsNullOrEmpty(this.message) && !this.IsBusy && !this.IsDisposed; }
		}

		public string LastAgentId
		{
			get
			{
				if (this.messages != null)
				{
					// Scans from the last index down, so the newest agent message wins; returns
					// null when no message comes from an agent.
					for (int i = this.messages.Count - 1; i >= 0; i--)
					{
						var message = this.messages[i];
						if (message.Message.Type == MessageType.Agent)
							return message.SenderId;
					}
				}
				return null;
			}
		}

		public AgentImage LastAgentImage
		{
			get
			{
				// Loads lazily for the latest agent. agentImageLoading stops a second request
				// while one is pending, and nothing loads until an agent message exists.
				if ((this.agentImage == null) && !this.agentImageLoading && !IsDisposed)
				{
					string agentId = LastAgentId;
					if (!string.IsNullOrEmpty(agentId))
					{
						this.agentImageLoading = true;
						Client.LoadAgentImage(agentId, agentImage =>
						{
							this.agentImageLoading = false;
							LastAgentImage = agentImage;
						});
					}
				}
				return this.agentImage;
			}
			private set
			{
				if (this.agentImage != value)
				{
					if (this.agentImage != null)
						this.agentImage.PropertyChanged -= OnAgentImagePropertyChanged;

					this.agentImage = value;

					if (this.agentImage != null)
						this.agentImage.PropertyChanged += OnAgentImagePropertyChanged;

					OnPropertyChanged("LastAgentImage");
				}
			}
		}

		public string LastAgentName
		{
			get
			{
				if (this.messages != null)
				{
					for (int i = this.messages.Count - 1; i >= 0; i--)
					{
						var message = this.messages[i];
						if (message.Message.Type == MessageType.Agent)
							return message.SenderName;
					}
				}
				// No agent has replied yet, so the default support name is shown.
				return string.Format(Strings.SupportDorladex, Strings.SupportDorladexDefaultName);
			}
		}

		public string Message
		{
			get { return this.message; }
			set
			{
				if (this.message != value)
				{
					this.message = value;
					SaveMessage();

					OnPropertyChanged("Message");
				}
			}
		}

		public bool IsMessageVisible
		{
			get { return (this.supportCase != null) && !this.supportCase.IsArchived(); }
		}

		public bool IsReady
		{
			get { return this.isReady; }
		}

		protected override void OnInitialized()
		{
			base.IsBusy = true;
			Client.LoadSupportCase(GetParameter("CaseID"), (supportCase, error) =>
			{
				base.IsBusy = false;

				if (IsDisposed)
					return;

				if (error != null)
				{
					MessageBox.ShowError(error, Navigator.Back);
					return;
				}

				// A missing case with no error is treated as a server internal error and also
				// navigates back.
				if (supportCase == null)
				{
					MessageBox.ShowError(ServiceError.ServerInternalError(), Navigator.Back);
					return;
				}

				this.supportCase = supportCase;
				this.supportCase.PropertyChanged += OnSupportCasePropertyChanged;
				this.messages = new ProjectedObservableCollection<Message, SupportMessageViewModel>(this.supportCase.Messages, m => new SupportMessageViewModel(m, this.supportCase));
				this.messages.CollectionChanged += OnMessagesCollectionChanged;
				// isReady starts true only when the loaded case is already detailed. Otherwise it
				// becomes true when Refresh completes, whether or not that refresh failed.
				this.isReady = this.supportCase.Detailed;

				OnPropertyChanged(string.Empty);

				// The refresh is forced only when a "Refresh" parameter was passed.
				Refresh(HasParameter("Refresh"), false);

				this.Notifications.SupportNotificationReceived += OnSupportNotificationReceived;
			});
		}

		protected override void OnDisposed()
		{
			// Writes a draft still waiting on the two-second timer, so the last edits survive the
			// screen closing.
			if (this.saveMessageScheduled)
			{
				this.saveMessageScheduled = false;
				Client.UpdateLocalSettings(supportMessage: this.message);
			}

			if (this.supportCase != null)
			{
				this.supportCase.PropertyChanged -= OnSupportCasePropertyChanged;
				this.supportCase = null;
			}

			if (this.messages != null)
			{
				this.messages.CollectionChanged -= OnMessagesCollectionChanged;
				this.messages.Dispose();
				this.message = null;
			}

			this.Notifications.SupportNotificationReceived -= OnSupportNotificationReceived;

			base.OnDisposed();
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// Every notification raised through this method is followed by one for CanSubmit,
			// which depends on Message, IsBusy and IsDisposed.
			base.OnPropertyChanged("CanSubmit");
		}

		private void Refresh()
		{
			Refresh(false, false);
		}

		private void Refresh(bool force, bool fromNotification)
		{
			base.IsBusy = true;
			// A refresh started by a notification is passed to the client as forced, but its
			// errors stay silent; only an explicit force shows an error.
			Client.RefreshSupportCase(force || fromNotification, GetParameter("CaseID"), error =>
			{
				base.IsBusy = false;

				if (IsDisposed)
					return;

				this.isReady = true;

				if (error != null)
				{
					if (force)
						MessageBox.ShowError(error);
				}
				else
				{
					MarkAsRead();
				}

				OnPropertyChanged(string.Empty);
			});
		}

		private void SaveMessage()
		{
			// An empty draft is written at once and cancels any pending deferred write. A
			// non-empty draft is debounced: the first change schedules one write two seconds
			// later, and later changes only update the field. For example, typing "a" and then
			// "ab" within that window saves "ab" once.
			if (string.IsNullOrEmpty(this.message))
			{
				this.saveMessageScheduled = false;
				Client.UpdateLocalSettings(supportMessage: this.message);
			}
			else
			{
				if (this.saveMessageScheduled)
					return;

				this.saveMessageScheduled = true;
				Defer(TimeSpan.FromSeconds(2), () =>
				{
					if (this.saveMessageScheduled)
					{
						this.saveMessageScheduled = false;
						Client.UpdateLocalSettings(supportMessage: this.message);
					}
				});
			}
		}

		private void AddMessage()
		{
			// The popup opens with the current draft. The first callback receives the submitted
			// text; the second receives the text left behind when the popup is cancelled.
			this.Navigator.ViewSupportInputPopup(this.message, message =>
			{
				base.IsBusy = true;
				Client.AddSupportCaseMessage(this.supportCase, message, error =>
				{
					base.IsBusy = false;

					if (IsDisposed)
						return;

					if (error != null)
					{
						MessageBox.ShowError(error);
					}
					else
					{
						this.Analytics.OnAddMessageCompleted();
						// Clearing through the property saves the empty draft immediately.
						Message = string.Empty;
					}
				});
			}, message =>
			{
				if (!string.IsNullOrEmpty(message))
				{
					// Answering No restores the text into the draft field and reopens the popup,
					// while Yes clears the field. Neither answer goes through the Message setter,
					// so neither raises a notification or triggers a save.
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

		private void MarkAsRead()
		{
			// Repeated calls within one second collapse into a single check.
			if (this.markAsReadScheduled)
				return;

			this.markAsReadScheduled = true;
			Defer(TimeSpan.FromSeconds(1), () =>
			{
				this.markAsReadScheduled = false;

				// Nothing is marked as read while the screen is in the background.
				if (IsInBackground)
					return;

				// The server call is made only when the case or at least one projected message is
				// still unread.
				if (this.supportCase.Unread || ((this.messages != null) && this.messages.Any(m => !m.IsRead)))
				{
					Client.MarkSupportCaseAsRead(this.supportCase, error =>
					{
						if (IsDisposed)
							return;

						if (error != null)
							LogWarning("Unable to mark messages as read.");
					});
				}
			});
		}

		private void OnAgentImagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "Data":
					OnPropertyChanged("LastAgentImage");
					break;
			}
		}

		private void OnMessagesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Resetting the image makes the next read of LastAgentImage fetch the image of
			// whichever agent is now the latest.
			LastAgentImage = null;
			OnPropertyChanged("LastAgentName");
		}

		private void OnSupportCasePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged(string.Empty);
		}

		private void OnSupportNotificationReceived(object sender, EventArgs e)
		{
			Refresh(false, true);
		}
	}
}
