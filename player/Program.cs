/*
 * Console entry point: starts the game at the scene named by the first argument, or Title, and
 * lets it settle. It then runs each typed line as a command and prints the result until quit, end
 * of input or an engine quit request, and resets the engine on exit.
 */
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Game.Start(args.Length > 0 ? args[0] : Game.FIRST_SCENE);
			Engine.Run(Commands.SETTLE);
			Console.WriteLine("Sour Towers: type tap PATH, wait SECONDS, show [PATH], back, swipe left|right, drag DX DY, pinch F, quit");
			string line;
			while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit")
					break;
				Console.WriteLine(Commands.Run(line));
			}
			Engine.Reset();
			Console.WriteLine("bye");
		}
	}
}
