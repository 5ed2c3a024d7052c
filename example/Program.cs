// The host's start: the save folder as its first argument, then input lines on standard input (tap, swipe, wait, quit).
using System;

public static class Program
{
	public static void Main(string[] args)
	{
		Host.Start(args.Length > 0 ? args[0] : "save");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			bool goOn = Host.Run(line);
			Console.WriteLine(Host.Describe());
			if (!goOn) return;
		}
		Host.Quit();
	}
}
