// Stand-in for Firebase Cloud Messaging's RemoteMessage (Firebase.Messaging): a push message, whose Data
// Dorladex.Messaging.MessagingMessageReceivedEventArgs reads.
using System.Collections.Generic;
using Android.OS;

namespace Firebase.Messaging
{
	public sealed class RemoteMessage
	{
		private readonly Bundle bundle;

		public RemoteMessage(Bundle bundle)
		{
			this.bundle = bundle;
		}

		/// <summary>
		/// The message's string entries, less those that Firebase itself adds (from, message_type, collapse_key
		/// and the google. and gcm. keys).
		/// </summary>
		public IDictionary<string, string> Data
		{
			get
			{
				var data = new Dictionary<string, string>();
				foreach (var key in bundle.KeySet())
				{
					var value = bundle.GetString(key);
					if (value != null && key != "from" && key != "message_type" && key != "collapse_key" && !key.StartsWith("google.") && !key.StartsWith("gcm."))
					{
						data[key] = value;
					}
				}

				return data;
			}
		}
	}
}
