// Stand-in for Firebase's FirebaseInstanceId (Firebase.Iid), whose Token Dorladex.Messaging reads. As on a device
// that has not been issued one, the token is null until FirebaseInstanceIdService receives it.
namespace Firebase.Iid
{
	public sealed class FirebaseInstanceId
	{
		private FirebaseInstanceId()
		{
		}

		public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

		public string Token { get; internal set; }
	}
}
