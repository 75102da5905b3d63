// Starts the program on a scene: dotnet run --project example -- SCENE [DEVICE_MODEL]
// and reads the player's commands from standard input, one a line.
using System;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Host.Open(args.Length > 0 ? args[0] : Host.TRACK_SELECTION, args.Length > 1 ? args[1] : "PC");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Host.Execute(line);
			}
			Application.Quit();
		}
	}
}
