// Stand-in for the HTTP transport under Unity's WWW and UnityWebRequest (engine not available here).
// Requests for the game's own server hosts go to Engine.ServerUrl (same path and query); with no ServerUrl, or for
// any other host, a request fails at once as a network error. The HTTP call runs on a worker task; Exchange.isDone
// turns true when it has finished, and the frame loop sees that on a later frame (while a call is in flight the
// frame driver waits up to 100 ms a frame for its task, so frames do not race past the reply).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine
{
	internal static class WebTransport
	{
		// The hosts of the game's web API, as written in src/ (UserBase, StoreManager, Links).
		static readonly string[] gameHosts = { "driveline-api.example", "game-backend.example", "driveline.welbetra.com" };

		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
		{
			Timeout = TimeSpan.FromSeconds(30)
		};

		internal sealed class Exchange
		{
			volatile bool done;
			public bool isDone { get { return done; } }
			public long responseCode { get; private set; }
			public byte[] data { get; private set; }
			public string error { get; private set; }
			public bool isNetworkError { get; private set; }
			public bool isHttpError { get { return responseCode >= 400; } }
			// Ends after the outcome is recorded (the frame driver waits on it while frames run).
			public Task task { get; internal set; } = Task.CompletedTask;

			internal void Fail(string message)
			{
				error = message;
				isNetworkError = true;
				done = true;
			}

			internal void Succeed(HttpStatusCode status, string reason, byte[] body)
			{
				responseCode = (int)status;
				data = body;
				if (responseCode >= 400)
					error = "HTTP/1.1 " + responseCode + " " + reason;
				done = true;
			}
		}

		// The address a request really goes to, or null when it cannot be reached.
		internal static Uri Route(string url)
		{
			Uri uri;
			if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out uri))
				return null;
			if (Array.IndexOf(gameHosts, uri.Host.ToLowerInvariant()) < 0)
				return null;
			string server = Engine.ServerUrl;
			if (string.IsNullOrEmpty(server))
				return null;
			Uri target;
			return Uri.TryCreate(server.TrimEnd('/') + uri.PathAndQuery, UriKind.Absolute, out target) ? target : null;
		}

		// method "GET" or "POST"; body and contentType only for POST.
		internal static Exchange Start(string url, string method, byte[] body, string contentType)
		{
			Exchange exchange = new Exchange();
			Uri target = Route(url);
			if (target == null)
			{
				exchange.Fail("Cannot resolve destination host");
				return exchange;
			}
			exchange.task = Task.Run(async () =>
			{
				try
				{
					HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), target);
					if (body != null)
					{
						request.Content = new ByteArrayContent(body);
						request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
					}
					using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
					{
						byte[] bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						exchange.Succeed(response.StatusCode, response.ReasonPhrase, bytes);
					}
				}
				catch (TaskCanceledException)
				{
					exchange.Fail("Request timeout");
				}
				catch (HttpRequestException e) when (e.InnerException is SocketException)
				{
					exchange.Fail("Cannot connect to destination host");
				}
				catch (Exception e)
				{
					exchange.Fail(e.Message);
				}
			});
			return exchange;
		}
	}
}
