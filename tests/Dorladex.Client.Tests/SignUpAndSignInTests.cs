/*
 * Runs the client end to end against ApiServer over loopback, one loop.Run per step. The steps
 * are: anonymous sign-up, registration, sign-out, a failed sign-in, a successful sign-in, and a
 * settings refresh. The same anonymous user id runs through every step.
 */
using Dorladex.Models;
using Dorladex.Server;
using Xunit;

namespace Dorladex.Client.Tests
{
	/// <summary>
	/// The client against the API server stand-in over loopback, as the app uses it from the start screens.
	/// </summary>
	public class SignUpAndSignInTests
	{
		[Fact]
		public void NewUserSignsUpSignsInAndRefreshesSettings_WrongPasswordComesBackAsServiceError()
		{
			using (var server = ApiServer.Start())
			using (var loop = new MainLoop())
			{
				var client = TestDevice.NewClient(loop, server.BaseUrl);
				Assert.Equal(DorladexClientStatus.Initialized, client.Status);

				var error = loop.Run<ServiceError>(done => client.AddUser("10001", SplitTestGroups4.None, done));
				Assert.Null(error);
				Assert.Equal(DorladexClientStatus.SignedIn, client.Status);
				// Kept so the later sign-in can be checked against the user that signed up without
				// credentials.
				var anonymousUserId = client.Session.UserId;
				Assert.False(string.IsNullOrEmpty(anonymousUserId));

				error = loop.Run<ServiceError>(done => client.RegisterUser("casey@example.com", "secret12", "casey@example.com", null, false, done));
				Assert.Null(error);

				error = loop.Run<ServiceError>(done => client.SignOut(done));
				Assert.Null(error);
				Assert.Equal(DorladexClientStatus.SignedOut, client.Status);
				Assert.Null(client.Session.UserId);

				error = loop.Run<ServiceError>(done => client.SignIn("casey@example.com", "wrong-password", done));
				Assert.NotNull(error);
				// A wrong password comes back as ResourceNotAuthorized and leaves the client not
				// signed in.
				Assert.Equal("ResourceNotAuthorized", error.Code);
				Assert.NotEqual(DorladexClientStatus.SignedIn, client.Status);

				error = loop.Run<ServiceError>(done => client.SignIn("casey@example.com", "secret12", done));
				Assert.Null(error);
				Assert.Equal(DorladexClientStatus.SignedIn, client.Status);
				// Signing in with the registered credentials returns the same user, so
				// registration added them to the anonymous user, not to a new one.
				Assert.Equal(anonymousUserId, client.Session.UserId);

				error = loop.Run<ServiceError>(done => client.RefreshSettings(true, done));
				Assert.Null(error);
				Assert.Equal("casey@example.com", client.Settings.Username);
				// The value passed to AddUser at sign-up comes back as the settings' ZipCode.
				Assert.Equal("10001", client.Settings.ZipCode);
			}
		}
	}
}
