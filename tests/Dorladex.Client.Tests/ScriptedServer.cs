/*
 * A loopback HTTP responder built on HttpListener. The constructor starts one accept loop, and
 * each request in turn is read in full, recorded in Requests, and handed to the test's handler.
 * The handler's Reply becomes the response's status, content type and body. Dispose closes the
 * listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Dorladex.Client.Tests
{
	/// <summary>
	/// A loopback HTTP responder whose replies the test writes, to drive the client into the exact replies a rule is
	/// about. Every request is recorded as "METHOD /path" (relative to the API base) with its body.
	/// </summary>
	internal sealed class ScriptedServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();
		private readonly Func<Request, Reply> handler;

		public ScriptedServer(Func<Request, Reply> handler)
		{
			this.handler = handler;
			// A free port is found by binding a TcpListener to port 0, reading the port the system
			// assigned, and releasing it so HttpListener can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			var port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			// BaseUrl includes the API path, while the listener prefix is the host root. Request
			// paths are cut relative to that API path.
			BaseUrl = "http://127.0.0.1:" + port + "/prism/api/v1.0/";
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Task.Run(Accept);
		}

		public string BaseUrl { get; }

		public ConcurrentQueue<Request> Requests { get; } = new ConcurrentQueue<Request>();

		public static Reply Json(string json) => new Reply(200, "application/json", json);

		private async Task Accept()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					// GetContextAsync throws once the listener is closed, so the catch below is
					// how the loop ends after Dispose.
					context = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}

				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				// Cuts the API path off the absolute path, e.g. POST
				// "/prism/api/v1.0/users/create" becomes "POST /users/create", the form tests
				// compare against.
				var request = new Request(
					context.Request.HttpMethod + " /" + context.Request.Url.AbsolutePath.Substring("/prism/api/v1.0/".Length),
					context.Request.Headers["Authorization"],
					body);
				// Recorded before the handler runs, so the request is in Requests before the
				// client gets any reply to it.
				Requests.Enqueue(request);

				var reply = handler(request);
				// A null Body is sent as an empty body, and ContentLength64 is set from the UTF-8
				// byte count, not the character count.
				var bytes = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
				context.Response.StatusCode = reply.Status;
				context.Response.ContentType = reply.ContentType;
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose() => listener.Close();

		internal sealed class Request
		{
			public Request(string line, string authorization, string body)
			{
				Line = line;
				Authorization = authorization;
				Body = body;
			}

			/// <summary>"METHOD /path", the path relative to the API base.</summary>
			public string Line { get; }
			public string Authorization { get; }
			public string Body { get; }

			public override string ToString() => Line;
		}

		internal sealed class Reply
		{
			public Reply(int status, string contentType, string body)
			{
				Status = status;
				ContentType = contentType;
				Body = body;
			}

			public int Status { get; }
			public string ContentType { get; }
			public string Body { get; }
		}
	}
}
