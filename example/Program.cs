// Starts the game on the stand-in engine: loads Scene_Title, then reads one command a line from
// standard input and prints what the screen shows after each. The save folder is the first
// argument, default ./save.
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		GameHost host = new GameHost(args.Length > 0 ? args[0] : "save");
		Console.Write(host.Screen());
		string line;
		while (!host.Ended && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
	}
}
