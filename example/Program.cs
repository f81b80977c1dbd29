using System;

/// <summary>Starts the game at its first scene and reads the player's commands, one a line.</summary>
public static class Program
{
	public static void Main()
	{
		Host.Begin();
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			Console.WriteLine("> " + line);
			if (!Host.Command(line))
			{
				Console.WriteLine("unknown command: " + line);
			}
		}
	}
}
