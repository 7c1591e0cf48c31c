/*
 * Builds one event payload from an incoming push message, whether it arrives as an Android
 * intent's extras or as a Firebase data map. Both paths convert to a string dictionary and go
 * through FromData. FromData tells two payload shapes apart and fills only the fields that shape
 * carries, leaving the rest null.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Firebase.Messaging;
using Dorladex.Models;

namespace Dorladex.Messaging
{
	public sealed class MessagingMessageReceivedEventArgs : EventArgs
	{
		public MessagingMessageReceivedEventArgs()
		{

		}

		public static MessagingMessageReceivedEventArgs FromIntent(Intent intent)
		{
			var baseMap = intent.Extras.ToDictionary();
			return MessagingMessageReceivedEventArgs.FromData(baseMap);
		}

		public static MessagingMessageReceivedEventArgs FromRemoteMessage(RemoteMessage message)
		{
			var baseMap = new Dictionary<string, string>(message.Data);
			return MessagingMessageReceivedEventArgs.FromData(baseMap);
		}

		public static MessagingMessageReceivedEventArgs FromData(IDictionary<string, string> map)
		{
			MessagingMessageReceivedEventArgs args = new MessagingMessageReceivedEventArgs();

			// The presence of mp_message marks an external campaign message: its text becomes
			// Title, and the in-app keys such as id, key and badge are ignored.
			if (map.ContainsKey("mp_message"))
			{
				args.CampaignId = map.GetValueOrDefault("mp_campaign_id");
				args.External = true;
				args.MessageId = map.GetValueOrDefault("mp_message_id");
				args.Title = map["mp_message"];
			}
			else
			{
				args.Change = map.GetValueOrDefault("change");
				args.Id = map.GetValueOrDefault("id");
				args.Key = map.GetValueOrDefault("key");
				args.Subtitle = map.GetValueOrDefault("subtitle");
				args.Title = map.GetValueOrDefault("title");
				args.UserId = map.GetValueOrDefault("user");

				int badge;
				// A missing or non-numeric badge leaves Badge null, while "3" gives 3.
				if (int.TryParse(map.GetValueOrDefault("badge"), out badge))
				{
					args.Badge = badge;
				}
			}

			NotificationLevel level;
			// Level and type are read for both shapes; an unparsable level leaves Level at its
			// enum default.
			if (Enum.TryParse(map.GetValueOrDefault("level"), out level))
			{
				args.Level = level;
			}

			NotificationType type;
			if (Enum.TryParse(map.GetValueOrDefault("type"), out type))
			{
				args.NotificationType = type;
			}
			else
			{
				args.NotificationType = NotificationType.Primary; // Default to primary notification
			}

			args.Uri = map.GetValueOrDefault("uri");
			return args;
		}

		public bool External { get; set; }

		public string UserId { get; set; }

		public string Key { get; set; }

		public string Id { get; set; }

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public string MessageId { get; set; }

		public string CampaignId { get; set; }

		public string Uri { get; set; }

		public NotificationLevel Level { get; set; }

		public NotificationType NotificationType { get; set; }

		/// <summary>
		/// Null means the message carried no usable badge count.
		/// </summary>
		public int? Badge { get; set; }

		public string Change { get; set; }
	}
}
