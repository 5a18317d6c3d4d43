// Starts the game as the Unity player would: sets the screen, loads "loader", then plays frames
// from typed lines: "wait SECONDS", "tap X Y" (pixels from the top left), "show", "quit".
using System;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		Screen.width = args.Length >= 2 ? int.Parse (args [0]) : 1024;
		Screen.height = args.Length >= 2 ? int.Parse (args [1]) : 768;
		Scenes.Register (args.Length >= 3 && args [2] == "debug");
		Player.Load ("loader");

		string line;
		while ((line = Console.ReadLine ()) != null && line.Trim () != "quit") {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 2 && words [0] == "wait")
				Player.Wait (float.Parse (words [1]));
			else if (words.Length == 3 && words [0] == "tap")
				Player.Tap (float.Parse (words [1]), float.Parse (words [2]));
			else if (words.Length == 1 && words [0] == "show")
				Player.Listing ().ForEach (Console.WriteLine);
			else if (words.Length > 0)
				Console.WriteLine ("commands: wait SECONDS, tap X Y, show, quit");
		}
	}
}
