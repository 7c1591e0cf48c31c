/*
 * Wraps one support message, and optionally its support case, for display in a conversation list.
 * Most properties read straight from the message, while the sender name and timestamp are
 * formatted here. The action command opens the message's action URL, and changing Rating sends the
 * new value to the client. The sender's agent image is loaded the first time it is read, and later
 * changes to its Data are passed on as AgentImage change notifications.
 */
using System.ComponentModel;
using System.Windows.Input;
using Dorladex.Models;
using Dorladex.Resources;

namespace Dorladex.ViewModels.Support
{
	public class SupportMessageViewModel : ViewModel
	{
		private readonly ICommand actionCommand;
		/// <summary>
		/// The Read flag is copied once in the constructor, so IsRead keeps that value even if the
		/// message is marked read later.
		/// </summary>
		private readonly bool isRead;
		private Message message;
		private SupportCase supportCase;
		private int rating;
		public AgentImage agentImage;
		public bool agentImageLoading;

		public SupportMessageViewModel(Message message) : this(message, null)
		{
		}

		public SupportMessageViewModel(Message message, SupportCase supportCase)
		{
			actionCommand = new Command(Action);
			this.message = message;
			this.supportCase = supportCase;
			isRead = this.message.Read;
			// Without a support case, rating starts at 0.
			if (this.supportCase != null)
			{
				rating = this.supportCase.Rating;
			}
		}

		public ICommand ActionCommand
		{
			get { return actionCommand; }
		}

		public MessageActionIcon ActionIcon
		{
			get { return message.ActionIcon; }
		}

		public string ActionText
		{
			get { return message.ActionText; }
		}

		public string MessageText
		{
			get { return message.Content; }
		}

		public string Timestamp
		{
			get { return message.Created.ToMinutesHoursLongDatePastString(); }
		}

		public Message Message
		{
			get { return message; }
		}

		public bool IsIncoming
		{
			get { return message.Type != MessageType.Outgoing; }
		}

		public bool IsRead
		{
			get { return isRead; }
		}

		public bool IsAutomated
		{
			get { return message.Automated; }
		}

		public bool IsRating
		{
			get { return message.Rating; }
		}

		public int Rating
        {
            get { return rating; }
            set
            {
                // Only a real change sends an update, so setting the same rating again makes no
                // client call.
                if (rating != value)
                {
                    rating = value;
                    UpdateSupportRating();
                    OnPropertyChanged("Rating");
                }
            }
        }

		public string SenderName
		{
			get
			{
				// Outgoing messages use the profile display name, or Strings.SupportYou if it is
				// empty. Incoming ones put the sender name through SupportDorladex before
				// SupportSaid.
				if (message.Type == MessageType.Outgoing)
				{
					var name = Strings.SupportYou;
					if (!string.IsNullOrEmpty(Client.Settings.Profile.DisplayName))
						name = Client.Settings.Profile.DisplayName;
                    return string.Format(Strings.SupportSaid, name);
				}
				else
				{
                    return string.Format(Strings.SupportSaid, string.Format(Strings.SupportDorladex,message.SenderName));
				}
			}
		}

		public string SenderId
		{
			get { return message.SenderId; }
		}

		public AgentImage AgentImage
		{
			get
			{
				// The agentImageLoading flag stops repeat requests while one is pending. The
				// getter returns null until the callback sets the image through the private
				// setter.
				if (agentImage == null && !agentImageLoading && !IsDisposed)
				{
					var agentId = SenderId;
					if (!string.IsNullOrEmpty(agentId))
					{
						agentImageLoading = true;
						Client.LoadAgentImage(agentId, agentImage =>
						{
							agentImageLoading = false;
							AgentImage = agentImage;
						});
					}
				}
				return agentImage;
			}
			private set
			{
				// Moves the Data subscription from the old image to the new one, so only the
				// current image raises notifications.
				if (agentImage != value)
				{
					if (agentImage != null)
						agentImage.PropertyChanged -= OnAgentImagePropertyChanged;

					agentImage = value;

					if (agentImage != null)
						agentImage.PropertyChanged += OnAgentImagePropertyChanged;
					OnPropertyChanged("AgentImage");
				}
			}
		}


		#region Event Handlers
		private void Action()
		{
			string url = message.ActionUrl;
			// Does nothing when the message has no action URL.
			if (!string.IsNullOrEmpty(url))
			{
				Navigator.Launch(url);
			}
		}

		private void UpdateSupportRating()
		{
			Client.UpdateSupportCaseRating(supportCase.Id, rating, error =>
		    {
			    // Results that arrive after disposal are ignored, and errors are only logged as
			    // warnings.
			    if(IsDisposed)
				    return;
		        if (error != null)
		            LogWarning(error.Message);
            });
		}

		private void OnAgentImagePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			if (propertyName == "Data")
			{
				OnPropertyChanged("AgentImage");
			}
		}
		#endregion
	}
}
