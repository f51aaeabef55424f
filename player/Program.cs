// The start: the Unity player's part. Builds the splash, runs frames, presses the title's Start as its
// button would and taps through the intro, until the first game scene that GameState names has loaded.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		Host.OnSceneLoaded += name => Console.WriteLine("scene: " + name);
		Scene.RegisterAll();
		// An installed game has its main expansion file in place.
		string obb = Environment.GetEnvironmentVariable("OBB_PATH");
		if (string.IsNullOrEmpty(obb)) obb = Path.Combine(Application.persistentDataPath, "obb");
		Environment.SetEnvironmentVariable("OBB_PATH", obb);
		Directory.CreateDirectory(obb);
		if (!File.Exists(Path.Combine(obb, "main.obb"))) File.WriteAllText(Path.Combine(obb, "main.obb"), "");
		Scene.Splash();
		if (!Host.RunUntil(() => Application.loadedLevelName == "preloader", 10f)) return Fail("the title did not load");
		Scene.PressStart();
		if (Application.loadedLevelName == "testa" || Host.RunUntil(() => Application.loadedLevelName == "testa" || Application.loadedLevelName == "loader", 10f) && Application.loadedLevelName == "testa")
			Scene.SkipIntro();
		if (!Host.RunUntil(() => Application.loadedLevelName != "loader" && Application.loadedLevelName != "testa" && Application.loadedLevelName != "preloader", 20f)) return Fail("no game scene loaded");
		Host.RunSeconds(3f);
		Console.WriteLine("started in " + Application.loadedLevelName);
		return Host.Errors.Count == 0 ? 0 : Fail(Host.Errors.Count + " script errors");
	}

	static int Fail(string why)
	{
		Console.Error.WriteLine("player: " + why);
		return 1;
	}
}
