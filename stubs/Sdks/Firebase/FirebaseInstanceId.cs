// Stand-in for Firebase's FirebaseInstanceId (Firebase.Iid), whose Token Dorladex.Messaging reads. As on a device
// that has not been issued one, the token is null until FirebaseInstanceIdService receives it; Firebase keeps it in
// the app's data (here its preferences), so a restart of the app has it.
using Android.App;
using Android.Content;

namespace Firebase.Iid
{
	public sealed class FirebaseInstanceId
	{
		private FirebaseInstanceId()
		{
		}

		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		public string Token
		{
			get { return Store.GetString("token", null); }
			internal set { Store.Edit().PutString("token", value).Commit(); }
		}

		private static ISharedPreferences Store
		{
			get { return Application.Context.GetSharedPreferences("com.google.android.gms.appid", FileCreationMode.Private); }
		}
	}
}
