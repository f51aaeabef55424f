// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public override string ToString() { return text; }
	}

	// Text from <build folder>/Resources/<path>.txt or .bytes; anything else is a blank placeholder named after the path.
	public static class Resources
	{
		static TextAsset LoadText(string path)
		{
			string basePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			foreach (string ext in new string[] { ".txt", ".bytes" })
			{
				if (!File.Exists(basePath + ext)) continue;
				byte[] b = File.ReadAllBytes(basePath + ext);
				if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF) b = b[3..];
				return new TextAsset(b) { name = Path.GetFileName(path) };
			}
			return null;
		}

		/// <summary>
		/// A missing asset gives a blank Texture2D here, or a blank of the asked type (null only
		/// for TextAsset), while Unity's Resources.Load returns null.
		/// </summary>
		public static Object Load(string path) { return (Object)LoadText(path) ?? Engine.CreateBlank(typeof(Texture2D), path); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset t = LoadText(path);
				if (t != null || systemTypeInstance == typeof(TextAsset)) return t;
			}
			return Engine.CreateBlank(systemTypeInstance == typeof(Object) ? typeof(Texture2D) : systemTypeInstance, path);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
