// Stand-in for the game's server: the console start. Usage: GameServer [PORT | --port N] [--store FILE]; runs until killed.
using System;
using System.Threading;

int port = 8080;
string storePath = null;
for (int i = 0; i < args.Length; i++)
{
	if (args[i] == "--port" && i + 1 < args.Length)
		port = int.Parse(args[++i]);
	else if (args[i] == "--store" && i + 1 < args.Length)
		storePath = args[++i];
	else
		port = int.Parse(args[i]);
}

var server = new GameServer(port, storePath);
server.Log = Console.WriteLine;
server.Start();
Console.WriteLine("listening on http://127.0.0.1:" + server.Port);
Thread.Sleep(Timeout.Infinite);
