using System;
using System.IO;
using UnityEngine;

// dotnet run --project example [scene]: loads the scene (else build scene 0), then runs one typed command a line.
public static class Program {
	public static void Main(string[] args) {
		string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "game-example");
		Directory.CreateDirectory(dir);
		Engine.PrefsFile = Path.Combine(dir, "prefs.txt");
		Engine.LoadPrefs();
		Host.Start(args.Length > 0 ? args[0] : null);
		string line;
		while (!Host.Ended && (line = Console.ReadLine()) != null)
			Host.Run(line);
		if (!Host.Ended)
			Host.Run("quit");
	}
}
