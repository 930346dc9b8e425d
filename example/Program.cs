using System;
using System.Linq;

/// <summary>
/// The start: a console host that does the engine's part. It loads the Menu scene, then reads
/// commands from standard input until it ends or says quit.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		GameHost.Start(args.Contains("--development"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				if (!GameHost.Command(line))
					return;
			}
			catch (Exception e)
			{
				Console.WriteLine("Error: " + e.Message);
			}
		}
	}
}
