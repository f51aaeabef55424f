// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Kept in <persistentDataPath>/playerprefs.txt, rewritten at every change; one "type<TAB>key<TAB>value" line
	// per entry, with backslash, tab, CR and LF escaped.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			// Values are cached per file path, so a changed persistentDataPath makes the next call
			// read that path's file afresh; Unity's own store does not follow persistentDataPath
			// at all.
			if (path == loadedFrom) return values;
			loadedFrom = path;
			values.Clear();
			if (!File.Exists(path)) return values;
			foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), v = Unescape(p[2]);
				if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
				else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
				else values[key] = v;
			}
			return values;
		}

		static void Save(string key, object value)
		{
			Dictionary<string, object> d = Values();
			if (value == null) d.Remove(key); else d[key] = value;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> e in d)
			{
				string type = e.Value is int ? "i" : e.Value is float ? "f" : "s";
				string v = e.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(e.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Save(key, value); }
		public static void SetString(string key, string value) { Save(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values().ContainsKey(key)) Save(key, null); }
	}
}
