// Stand-in for the game's web API, run as a program: `dotnet run --project stubs/GameServer -- [port]`. The port
// is the argument, else the one of GAME_SERVER_URL (the host's setting), else 5080; the token key is the
// serverSignature of data/GameManager.json, found above the working folder or the program. Runs until stopped.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			int port = 5080;
			Uri url;
			if (args.Length > 0)
				port = int.Parse(args[0]);
			else if (Uri.TryCreate(Environment.GetEnvironmentVariable("GAME_SERVER_URL"), UriKind.Absolute, out url))
				port = url.Port;
			string dataDir = FindDataDir();
			if (dataDir == null)
			{
				Console.Error.WriteLine("data/GameManager.json not found above " + Directory.GetCurrentDirectory());
				return 1;
			}
			Server server = new Server(Server.SignatureOf(dataDir));
			server.Start(port);
			Console.WriteLine("Game server stand-in listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		static string FindDataDir()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
				{
					if (File.Exists(Path.Combine(dir.FullName, "data", "GameManager.json")))
						return Path.Combine(dir.FullName, "data");
				}
			}
			return null;
		}
	}
}
