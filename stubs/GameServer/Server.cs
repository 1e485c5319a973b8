// Stand-in for the game's web API (the scripts under driveline-api.example and game-backend.example): an
// HttpListener on 127.0.0.1 that answers every address the game calls, in the envelope of src/ServerResponse.cs.
// A request is a form with "data" (a JSON object) and "token" (lowercase hex HMAC-SHA256 of data, keyed with the
// game's serverSignature); a reply is {"status":"ok","data":"<JSON text>","token":"<HMAC of that text>"} or
// {"status":"error","error":"<code>"}, always HTTP 200. Players, friends, progress and challenges live in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// A refused request: answered with its code (one of the game's Strings.serverErrors).
	/// </summary>
	public class ApiError : Exception
	{
		public ApiError(string code) : base(code)
		{
		}
	}

	public sealed class Server : IDisposable
	{
		const string DownloadPath = "/Challenge/download_challenges.php";

		readonly HttpListener listener = new HttpListener();
		readonly byte[] key;
		readonly object gate = new object();
		readonly Accounts accounts = new Accounts();
		readonly Challenges challenges;
		readonly Market market = new Market();
		readonly Dictionary<string, Func<JObject, JObject>> scripts;

		/// <summary>
		/// signature: the game's GameSettings.serverSignature (see SignatureOf).
		/// </summary>
		public Server(string signature)
		{
			key = Encoding.UTF8.GetBytes(signature ?? string.Empty);
			challenges = new Challenges(accounts);
			scripts = new Dictionary<string, Func<JObject, JObject>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "/Profile/user_login.php", accounts.Login },
				{ "/Profile/user_sync.php", accounts.Sync },
				{ "/Friend/add_friend.php", accounts.AddFriend },
				{ "/Friend/delete_friend.php", accounts.DeleteFriend },
				{ "/Challenge/challenger_game_result.php", challenges.Create },
				{ "/Challenge/check_new_challenges.php", challenges.CheckNew },
				{ "/Challenge/challenged_game_result.php", challenges.Result },
				{ "/Market/market_products.php", market.Products },
				{ "/Market/google_purchase_validation.php", market.ValidatePurchase }
			};
		}

		/// <summary>
		/// "http://127.0.0.1:port", the value for GAME_SERVER_URL; set by Start.
		/// </summary>
		public string Url { get; private set; }

		/// <summary>
		/// The serverSignature of data/GameManager.json in the given folder.
		/// </summary>
		public static string SignatureOf(string dataDir)
		{
			return (string)JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "GameManager.json")))["serverSignature"];
		}

		/// <summary>
		/// Listens on 127.0.0.1; port 0 takes a free one.
		/// </summary>
		public void Start(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			Task.Run(Listen);
		}

		public void Dispose()
		{
			if (listener.IsListening)
				listener.Stop();
			listener.Close();
		}

		async Task Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = await listener.GetContextAsync().ConfigureAwait(false);
				}
				catch (Exception) when (!listener.IsListening)
				{
					return;
				}
				_ = Task.Run(() => Serve(context));
			}
		}

		void Serve(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			byte[] body;
			string type = "application/json; charset=utf-8";
			try
			{
				if (path.StartsWith(Market.ImagePath, StringComparison.OrdinalIgnoreCase) && (body = market.Image(path)) != null)
				{
					type = "image/png";
				}
				else if (scripts.ContainsKey(path) || path.Equals(DownloadPath, StringComparison.OrdinalIgnoreCase))
				{
					string form = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
					NameValueCollection fields = HttpUtility.ParseQueryString(form);
					body = Encoding.UTF8.GetBytes(Answer(path, fields["data"], fields["token"]));
				}
				else
				{
					context.Response.StatusCode = 404;
					body = Encoding.UTF8.GetBytes("not found");
				}
			}
			catch (Exception e)
			{
				// A request the scripts cannot read (a field of the wrong kind): the game sees a failed connection.
				Console.Error.WriteLine("Game server stand-in: " + path + ": " + e.Message);
				context.Response.StatusCode = 500;
				body = Encoding.UTF8.GetBytes(e.Message);
			}
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		// The reply text of one script. download_challenges answers with the bare replay, and with nothing when it
		// has none to give (the game reads an empty reply as "no replay").
		string Answer(string path, string data, string token)
		{
			bool download = path.Equals(DownloadPath, StringComparison.OrdinalIgnoreCase);
			try
			{
				if (string.IsNullOrEmpty(data))
					throw new ApiError("EKSIK_BILGI");
				if (!IsTokenOf(data, token))
					throw new ApiError("TOKEN_HATALI");
				JObject request = Parse(data) as JObject;
				if (request == null)
					throw new ApiError("JSON_COZULEMEDI");
				lock (gate)
				{
					if (download)
						return challenges.Download(request).ToString(Formatting.None);
					string text = scripts[path](request).ToString(Formatting.None);
					return new JObject { { "status", "ok" }, { "data", text }, { "token", Sign(text) } }.ToString(Formatting.None);
				}
			}
			catch (ApiError e)
			{
				return download ? string.Empty : new JObject { { "status", "error" }, { "error", e.Message } }.ToString(Formatting.None);
			}
		}

		string Sign(string text)
		{
			return Convert.ToHexString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
		}

		bool IsTokenOf(string text, string token)
		{
			if (string.IsNullOrEmpty(token))
				return false;
			return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(text)), Encoding.ASCII.GetBytes(token.Trim().ToLowerInvariant()));
		}

		/// <summary>
		/// JSON as written: dates stay text, so what is kept is sent back unchanged.
		/// </summary>
		internal static JToken Parse(string text)
		{
			try
			{
				using (JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
					return JToken.ReadFrom(reader);
			}
			catch (JsonReaderException)
			{
				return null;
			}
		}
	}
}
