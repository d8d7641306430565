// Stand-in for the game's server: answers the client's HTTP API (version check, login, actions, resource files) on 127.0.0.1.
using System;
using System.Threading;

namespace StandInServer
{
	public static class Program
	{
		public const int DEFAULT_PORT = 18080;

		// dotnet run --project stubs/server -- [port]
		public static int Main(string[] args)
		{
			int port = DEFAULT_PORT;
			if (args.Length > 0 && !int.TryParse(args[0], out port))
			{
				Console.Error.WriteLine("usage: server [port]   (default " + DEFAULT_PORT + ")");
				return 2;
			}

			GameServer server = new GameServer();
			server.Log = Console.WriteLine;
			server.Start(port);
			Console.WriteLine("stand-in game server on http://127.0.0.1:" + server.Port + "/ (resources from " + server.ResourceRoot + ")");
			Console.WriteLine("saved user uuid: " + GameServer.SAVED_USER_UUID + "   (Ctrl+C stops)");
			Console.WriteLine("saved user with a full card box: " + GameServer.FULL_BOX_USER_UUID);

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
