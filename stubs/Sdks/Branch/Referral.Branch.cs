// Stand-in for the Branch Android SDK's io.branch.referral.Branch (IO.Branch.Referral, which DebugController
// imports), the Java core under BranchAndroid: it holds the session's key, the identity and the request settings,
// reads link data from a URI and builds Branch's long links. It talks to no service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace IO.Branch.Referral
{
	public sealed class Branch
	{
		private const string LongLinkBase = "https://bnc.lt/a/";

		internal Branch()
		{
		}

		internal string Key { get; private set; }

		internal string Identity { get; set; }

		internal int MaxRetries { get; set; }

		internal int NetworkTimeout { get; set; }

		internal int RetryInterval { get; set; }

		/// <summary>
		/// Keeps the key and returns the link data of the URI that opened the app: each query parameter of a
		/// hierarchical URI, as a string. No URI, or one without a query, gives no data.
		/// </summary>
		internal Dictionary<string, object> StartSession(string key, Android.Net.Uri uri)
		{
			Key = key;

			var data = new Dictionary<string, object>();
			if (uri != null && uri.IsHierarchical && !string.IsNullOrEmpty(uri.Query))
			{
				foreach (var pair in uri.Query.Split('&').Where(pair => pair.Length > 0))
				{
					var eq = pair.IndexOf('=');
					var name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
					data[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
				}
			}

			return data;
		}

		/// <summary>
		/// The long link of the session's key, with each parameter in its query; a session started from it
		/// reads them back.
		/// </summary>
		internal string BuildLongUrl(IEnumerable<KeyValuePair<string, object>> parameters)
		{
			var query = string.Join("&", parameters.Select(pair => Uri.EscapeDataString(pair.Key) + "=" + Uri.EscapeDataString(Convert.ToString(pair.Value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty)));
			return LongLinkBase + Uri.EscapeDataString(Key) + (query.Length > 0 ? "?" + query : string.Empty);
		}
	}
}
