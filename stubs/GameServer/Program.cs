// Stand-in for the game's server, as a program: `dotnet run --project stubs/GameServer -- [port] [httpPort]`.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8888;
			int httpPort = args.Length > 1 ? int.Parse(args[1]) : 19999;
			Server server = new Server();
			server.Start(port);
			server.Http.Start(httpPort);
			Console.WriteLine("[game] serving on 127.0.0.1:" + server.Port + ", HTTP on 127.0.0.1:" + server.Http.Port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
