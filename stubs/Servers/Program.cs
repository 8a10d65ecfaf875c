// Stand-in for the game's servers, run as one program on loopback: the gateway on
// http://localhost:5001 and the game server on PORT. Usage: Servers PORT [SCRIPT]
using System;
using System.Threading;

static class Program {
	static int Main (string[] args) {
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port)) {
			Console.WriteLine("Usage: Servers PORT [SCRIPT]  (SCRIPT: messages [\"Identity\", [...]] sent one a line after the set-up)");
			return 1;
		}
		var server = new GameServer(args.Length > 1 ? args[1] : null);
		server.Start(port);
		var gateway = new Gateway("localhost:" + server.port);
		gateway.Start();
		Console.WriteLine("Gateway on http://localhost:5001, game server on localhost:" + server.port + ". Ctrl-C stops.");

		var stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		stop.WaitOne();
		gateway.Stop();
		server.Stop();
		return 0;
	}
}
