using System;
using System.IO;

// Starts the app and reads its typed commands from standard input, or from the file named as
// the argument.
static class Program
{
	static int Main(string[] args)
	{
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		Player player = new Player(Console.Out);
		player.Start();
		string line;
		while ((line = input.ReadLine()) != null)
			if (!player.Execute(line)) return 0;
		player.Execute("quit");
		return 0;
	}
}
