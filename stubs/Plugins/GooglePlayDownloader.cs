// Stand-in for the Google Play OBB downloader plugin: the expansion folder is a folder on this machine; nothing is downloaded.
using System;
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public const string MainFile = "main.obb", PatchFile = "patch.obb";

	// The folder named by the environment variable OBB_PATH, else <persistentDataPath>/obb; null when it doesn't exist.
	public static string GetExpansionFilePath()
	{
		string dir = Environment.GetEnvironmentVariable("OBB_PATH");
		if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Application.persistentDataPath, "obb");
		return Directory.Exists(dir) ? dir : null;
	}

	public static string GetMainOBBPath(string expansionFilePath) { return Existing(expansionFilePath, MainFile); }

	public static string GetPatchOBBPath(string expansionFilePath) { return Existing(expansionFilePath, PatchFile); }

	// No network here: the files are only found when they are already in the folder.
	public static void FetchOBB() { }

	static string Existing(string dir, string name)
	{
		if (dir == null) return null;
		string path = Path.Combine(dir, name);
		return File.Exists(path) ? path : null;
	}
}
