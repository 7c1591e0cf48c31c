/*
 * Tests that check the client's own rules against replies from a ScriptedServer, with the client
 * running on a MainLoop. Each test first signs up through SignedUpClient: the handler answers
 * "POST /users/create" with SignUpReply, and every other request gets whatever that test scripts.
 * The test then drives one rule and checks two things: the client's state after the callback, and
 * the request lines the server recorded. loop.Run blocks until the client calls done, so each
 * assertion sees the client as it stands after that reply was applied.
 */
using System;
using System.Linq;
using Dorladex.Models;
using Xunit;

namespace Dorladex.Client.Tests
{
	/// <summary>
	/// The client's own rules that every job rests on, driven by replies the test writes: how a reply is applied to
	/// the cache, how an expired or unknown session is handled, how failures reach the caller, and when the cache
	/// answers instead of the server.
	/// </summary>
	public class ClientRulesTests
	{
		/// <summary>
		/// A full session from sign-up: it carries a device key, and its access token "t1" is what
		/// later Authorization headers are compared against ("Bearer t1").
		/// </summary>
		private const string SignUpReply =
			"{\"Session\":{\"UserId\":\"u1\",\"DeviceId\":\"d1\",\"DeviceKey\":\"k1\",\"DeviceSecurityCodeKey\":\"s1\",\"AccessToken\":\"t1\",\"ExpiresIn\":60,\"Detailed\":true}}";

		/// <summary>
		/// The reply to a token refresh: the same user and device, with no DeviceKey, carrying the
		/// given token. Tests use it to check that later requests carry "Bearer t2".
		/// </summary>
		private static string TokenReply(string token, int expiresIn = 60) =>
			"{\"Session\":{\"UserId\":\"u1\",\"DeviceId\":\"d1\",\"DeviceSecurityCodeKey\":\"s1\",\"AccessToken\":\"" + token + "\",\"ExpiresIn\":" + expiresIn + ",\"Detailed\":true}}";

		/// <summary>
		/// Starts a fresh client, signs up, and requires a null error and SignedIn status, so every
		/// test starts from a signed-in client whose first recorded request is "POST
		/// /users/create".
		/// </summary>
		private static DorladexClient SignedUpClient(MainLoop loop, ScriptedServer server)
		{
			var client = TestDevice.NewClient(loop, server.BaseUrl);
			Assert.Null(loop.Run<ServiceError>(done => client.AddUser(null, SplitTestGroups4.None, done)));
			Assert.Equal(DorladexClientStatus.SignedIn, client.Status);
			return client;
		}

		[Fact]
		public void ReplyIsAppliedToTheCache_AddedUpdatedAndRemovedByIdAndWholeListsMerged()
		{
			// Replies are dequeued in order, one for each non-sign-up request. The first adds b1
			// and b2. The second renames b1 and removes b2, giving only its Id.
			var replies = new System.Collections.Generic.Queue<string>(new[]
			{
				"{\"BillersAdded\":[{\"Id\":\"b1\",\"Nickname\":\"Power\",\"Detailed\":true},{\"Id\":\"b2\",\"Nickname\":\"Water\",\"Detailed\":true}]}",
				"{\"BillersUpdated\":[{\"Id\":\"b1\",\"Nickname\":\"Power Co\",\"Detailed\":true}],\"BillersRemoved\":[{\"Id\":\"b2\"}]}",
			});
			using (var server = new ScriptedServer(r => ScriptedServer.Json(r.Line == "POST /users/create" ? SignUpReply : replies.Dequeue())))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				// The first forced refresh applies BillersAdded, so both ids are cached; they are
				// sorted before comparing because cache order isn't checked.
				Assert.Null(loop.Run<ServiceError>(done => client.RefreshBillers(true, done)));
				Assert.Equal(new[] { "b1", "b2" }, client.Billers.Select(b => b.Id).OrderBy(i => i).ToArray());

				// The second forced refresh updates b1 in place and drops b2, leaving a single
				// biller with the new nickname.
				Assert.Null(loop.Run<ServiceError>(done => client.RefreshBillers(true, done)));
				var biller = Assert.Single(client.Billers);
				Assert.Equal("b1", biller.Id);
				Assert.Equal("Power Co", biller.Nickname);
				// Each forced refresh sends exactly one GET /billers, and nothing else goes out.
				Assert.Equal(new[] { "POST /users/create", "GET /billers", "GET /billers" }, server.Requests.Select(r => r.Line).ToArray());
			}
		}

		[Fact]
		public void AmountsInAReplyKeepEveryDigit()
		{
			// LastPaidAmount is sent as a bare JSON number. The assertion against the decimal
			// 123456.78m requires it to arrive with every digit intact.
			using (var server = new ScriptedServer(r => ScriptedServer.Json(r.Line == "POST /users/create" ? SignUpReply
				: "{\"Billers\":[{\"Id\":\"b1\",\"LastPaidAmount\":123456.78,\"Detailed\":true}]}")))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				Assert.Null(loop.Run<ServiceError>(done => client.RefreshBillers(true, done)));
				Assert.Equal(123456.78m, Assert.Single(client.Billers).LastPaidAmount);
			}
		}

		[Fact]
		public void RegistrationSendsTheSocialSecurityNumberTheUserEntered()
		{
			// An empty JSON object is the reply to every non-sign-up request, and the client
			// treats it as success (the error is null).
			using (var server = new ScriptedServer(r => ScriptedServer.Json(r.Line == "POST /users/create" ? SignUpReply : "{}")))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				Assert.Null(loop.Run<ServiceError>(done => client.RegisterUser("casey@example.com", "secret12", "casey@example.com", "123-45-6789", false, done)));
				// Assert.Single also fails if registration sent more than one register request.
				var register = Assert.Single(server.Requests, r => r.Line == "POST /users/register");
				// The raw body is searched, so this checks the exact JSON property name and the
				// value as the user entered it, dashes included.
				Assert.Contains("\"SocialSecurityNumber\":\"123-45-6789\"", register.Body);
			}
		}

		[Fact]
		public void CacheAnswersLoadsAndUnforcedRefreshesInsideTheWindow_ForceAlwaysAsksTheServer()
		{
			using (var server = new ScriptedServer(r => ScriptedServer.Json(r.Line == "POST /users/create" ? SignUpReply : "{\"Billers\":[{\"Id\":\"b1\",\"Detailed\":true}]}")))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				// The first load fetches from the server. The second load and the unforced refresh
				// are answered from the cache, so only one GET /billers is counted.
				Assert.Null(loop.Run<ServiceError>(done => client.LoadBillers(done)));
				Assert.Null(loop.Run<ServiceError>(done => client.LoadBillers(done)));
				Assert.Null(loop.Run<ServiceError>(done => client.RefreshBillers(done)));
				Assert.Equal(1, server.Requests.Count(r => r.Line == "GET /billers"));

				// force: true bypasses the cache, bringing the count to two.
				Assert.Null(loop.Run<ServiceError>(done => client.RefreshBillers(true, done)));
				Assert.Equal(2, server.Requests.Count(r => r.Line == "GET /billers"));
				Assert.Equal("b1", Assert.Single(client.Billers).Id);
			}
		}

		[Fact]
		public void ExpiredTokenIsRefreshedOnceAndTheCallsSentAgainWithTheNewToken()
		{
			// Counts every request other than sign-up and token refresh, so only the first one is
			// refused with TokenExpired.
			int settingsCalls = 0;
			using (var server = new ScriptedServer(r =>
			{
				switch (r.Line)
				{
					case "POST /users/create": return ScriptedServer.Json(SignUpReply);
					case "POST /devices/token": return ScriptedServer.Json(TokenReply("t2"));
					default:
						// The first call is refused as the server does when the token's lifetime is over.
						return ScriptedServer.Json(++settingsCalls == 1
							? "{\"Error\":{\"Code\":\"TokenExpired\",\"Message\":\"expired\"}}"
							: "{\"Settings\":{\"Username\":\"casey\"}}");
				}
			}))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				// Expected path: GET /settings is refused, the token is refreshed once, and the
				// same call is sent again. The caller sees only the final success.
				Assert.Null(loop.Run<ServiceError>(done => client.RefreshSettings(true, done)));
				Assert.Equal("casey", client.Settings.Username);
				Assert.Equal(new[] { "POST /users/create", "GET /settings", "POST /devices/token", "GET /settings" }, server.Requests.Select(r => r.Line).ToArray());
				// The two settings requests show the refused call carried t1 and the resent one
				// carried t2.
				Assert.Equal(new[] { "Bearer t1", "Bearer t2" }, server.Requests.Where(r => r.Line == "GET /settings").Select(r => r.Authorization).ToArray());
				// The refreshed token replaces the old one in the stored session.
				Assert.Equal("t2", client.Session.AccessToken);
			}
		}

		[Fact]
		public void TokenPastItsLifetimeIsRefreshedBeforeSending_CallsMadeMeanwhileWaitForThatOneRefresh()
		{
			using (var server = new ScriptedServer(r =>
			{
				switch (r.Line)
				{
					// A lifetime of 5 minutes is counted 5 minutes short, so this token is already due.
					case "POST /users/create": return ScriptedServer.Json(SignUpReply.Replace("\"ExpiresIn\":60", "\"ExpiresIn\":5"));
					case "POST /devices/token": return ScriptedServer.Json(TokenReply("t2"));
					default: return ScriptedServer.Json("{}");
				}
			}))
			using (var loop = new MainLoop())
			{
				// Sign-up here stores a token with ExpiresIn 5, which the existing comment above
				// explains is already due.
				var client = SignedUpClient(loop, server);

				// Both refreshes start in one loop action, so the second starts while the first is
				// still waiting on the token refresh. done fires only when the pending counter
				// reaches zero; both callbacks run on the loop thread, so the counter needs no
				// locking.
				var errors = loop.Run<ServiceError[]>(done =>
				{
					var results = new ServiceError[2];
					int pending = 2;
					client.RefreshSettings(true, e => { results[0] = e; if (--pending == 0) done(results); });
					client.RefreshSettings(true, e => { results[1] = e; if (--pending == 0) done(results); });
				});
				Assert.All(errors, Assert.Null);
				// The token refresh comes straight after sign-up, so no settings request goes out
				// with t1.
				Assert.Equal(new[] { "POST /users/create", "POST /devices/token" }, server.Requests.Take(2).Select(r => r.Line).ToArray());
				// Two callers share a single token refresh.
				Assert.Equal(1, server.Requests.Count(r => r.Line == "POST /devices/token"));
				// Every request after the refresh carries the new token.
				Assert.All(server.Requests.Skip(2), r => Assert.Equal("Bearer t2", r.Authorization));
			}
		}

		[Fact]
		public void SessionTheServerNoLongerKnows_ClearsTheCacheAndRaisesSessionRemoved()
		{
			using (var server = new ScriptedServer(r =>
			{
				switch (r.Line)
				{
					case "POST /users/create": return ScriptedServer.Json(SignUpReply);
					// The token refresh is answered with ResourceNotFound and a message. Every
					// other call is refused with TokenExpired, which forces that refresh.
					case "POST /devices/token": return ScriptedServer.Json("{\"Error\":{\"Code\":\"ResourceNotFound\",\"Message\":\"This device was removed.\"}}");
					default: return ScriptedServer.Json("{\"Error\":{\"Code\":\"TokenExpired\"}}");
				}
			}))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				string removed = null;
				// The handler is attached before the call, so the message returned shows the
				// SessionRemoved event fired with the server's message before the caller was
				// called back with the ResourceNotFound code.
				var message = loop.Run<string>(done =>
				{
					client.SessionRemoved += (sender, e) => removed = e.Message;
					client.RefreshSettings(true, e => done(removed + " Then called back: " + e?.Code));
				});
				Assert.Equal("This device was removed. Then called back: ResourceNotFound", message);
				// The client moves to SessionRemoved, and the cached session is emptied, so UserId
				// is null.
				Assert.Equal(DorladexClientStatus.SessionRemoved, client.Status);
				Assert.Null(client.Session.UserId);
			}
		}

		[Fact]
		public void FailuresReachTheCallerAsServiceErrors()
		{
			using (var server = new ScriptedServer(r =>
			{
				switch (r.Line)
				{
					case "POST /users/create": return ScriptedServer.Json(SignUpReply);
					// Each endpoint fails in a different way: a 500 with plain text, a 404 with an
					// empty body, a 200 carrying HTML, and (default) a 200 with a JSON Error
					// object.
					case "GET /settings": return new ScriptedServer.Reply(500, "text/plain", "boom");
					case "GET /devices": return new ScriptedServer.Reply(404, "text/plain", "");
					case "GET /articles": return new ScriptedServer.Reply(200, "text/html", "<html/>");
					default: return ScriptedServer.Json("{\"Error\":{\"Code\":\"OperationNotAllowed\",\"Message\":\"Not now.\"}}");
				}
			}))
			using (var loop = new MainLoop())
			{
				var client = SignedUpClient(loop, server);

				// A 500 maps to ServerInternalError, and a 404 with no body maps to
				// ResourceNotFound.
				Assert.Equal(ServiceError.ServerInternalError().Code, loop.Run<ServiceError>(done => client.RefreshSettings(true, done))?.Code);
				Assert.Equal(ServiceError.ResourceNotFound().Code, loop.Run<ServiceError>(done => client.RefreshDevices(true, done))?.Code);
				// A 200 whose body is HTML, not JSON, is also reported as ServerInternalError.
				Assert.Equal(ServiceError.ServerInternalError().Code, loop.Run<ServiceError>(done => client.RefreshArticles(true, done))?.Code);

				// An Error object in a JSON reply passes to the caller with its code and message
				// unchanged.
				var error = loop.Run<ServiceError>(done => client.RefreshBillers(true, done));
				Assert.Equal("OperationNotAllowed", error?.Code);
				Assert.Equal("Not now.", error.Message);
			}
		}
	}
}
