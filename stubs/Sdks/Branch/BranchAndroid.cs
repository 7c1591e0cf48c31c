// Stand-in for the Branch Xamarin SDK's BranchAndroid (BranchXamarinSDK), which Dorladex.Apps (AppService,
// BranchExtensions) calls. No Branch service is reached: a session hands back the link data that the launching
// Intent carries (the query parameters of its data URI), and links are built here in Branch's long-link form.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Util;

namespace BranchXamarinSDK
{
	public class BranchAndroid : Branch
	{
		private static BranchAndroid instance;

		private readonly IO.Branch.Referral.Branch core;

		private BranchAndroid()
		{
			core = new IO.Branch.Referral.Branch();
		}

		public static BranchAndroid GetAutoInstance(Context context)
		{
			if (instance == null)
			{
				instance = new BranchAndroid();
			}

			return instance;
		}

		/// <summary>
		/// Starts a session for the activity. The session's data are the link data of the URI that opened the
		/// activity, if any; a missing key is an error, as with the real SDK.
		/// </summary>
		public static void Init(Activity activity, string branchKey, IBranchSessionInterface callback)
		{
			var branch = GetAutoInstance(activity);

			if (string.IsNullOrEmpty(branchKey))
			{
				callback.SessionRequestError(new BranchError("Trouble initializing Branch. Please enter your branch_key."));
				return;
			}

			var data = branch.core.StartSession(branchKey, activity.Intent?.Data);

			if (Debug)
			{
				Log.Debug("BranchSDK", "Session started. Data=" + string.Join("&", data.Select(pair => pair.Key + "=" + pair.Value)));
			}

			callback.InitSessionComplete(data);
		}

		public static BranchAndroid getInstance()
		{
			return instance;
		}

		public void SetMaxRetries(int retries)
		{
			core.MaxRetries = retries;
		}

		public void SetNetworkTimeout(int timeout)
		{
			core.NetworkTimeout = timeout;
		}

		public void SetRetryInterval(int retryInterval)
		{
			core.RetryInterval = retryInterval;
		}

		public void SetIdentity(string userId, IBranchIdentityInterface callback)
		{
			core.Identity = userId;
		}

		public void Logout(IBranchIdentityInterface callback)
		{
			core.Identity = null;
		}

		/// <summary>
		/// Hands back the long link for the object's metadata and the link properties; without a session there
		/// is no key to build it on, which is an error.
		/// </summary>
		public void GetShortURL(IBranchUrlInterface callback, BranchUniversalObject universalObject, BranchLinkProperties linkProperties)
		{
			if (core.Key == null)
			{
				callback.UrlRequestError(new BranchError("Trouble creating a URL. No Branch session has been started."));
				return;
			}

			var parameters = new List<KeyValuePair<string, object>>();
			if (linkProperties.channel != null)
			{
				parameters.Add(new KeyValuePair<string, object>("channel", linkProperties.channel));
			}
			if (linkProperties.feature != null)
			{
				parameters.Add(new KeyValuePair<string, object>("feature", linkProperties.feature));
			}
			parameters.AddRange(universalObject.metadata.CustomMetadata);

			callback.ReceivedUrl(core.BuildLongUrl(parameters));
		}
	}
}
