// Replacement of the saveme save library: written from the game's calls, plain text format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Key/value storage, one file per save: &lt;path&gt;&lt;name&gt;&lt;extension&gt;. AddData and GetData work on
/// one in-memory store; SaveFile writes it, LoadFile replaces it with a file's content.
/// File format: one "name[index]=value" line per entry, the value as invariant text (bools as
/// True/False), split at the first '='. Nothing is encrypted: the key is kept but unused and the
/// encrypted flags are ignored.
/// </summary>
public static class saveme {

	static string chiave = string.Empty;
	static string estensione = string.Empty;
	static string percorso = null;
	static Dictionary<string, string> dati = new Dictionary<string, string>();
	static List<string> ordine = new List<string>();

	public static void SetKey(string key) {
		chiave = key ?? string.Empty;
	}

	/// <summary>With or without the dot: "sav" and ".sav" both give files "name.sav".</summary>
	public static void SetFileExtension(string ext) {
		ext = ext ?? string.Empty;
		estensione = (ext.Length > 0 && ext[0] != '.') ? "." + ext : ext;
	}

	/// <summary>With or without a trailing separator; the separator is added when missing.</summary>
	public static void SetPath(string path) {
		percorso = path;
	}

	/// <summary>The path last set, ending with a separator; Application.persistentDataPath until one is set.</summary>
	public static string GetPath() {
		string p = string.IsNullOrEmpty(percorso) ? UnityEngine.Application.persistentDataPath : percorso;
		if (!p.EndsWith("/") && !p.EndsWith("\\")) p += "/";
		return p;
	}

	static string fileOf(string name) {
		return GetPath() + name + estensione;
	}

	/// <summary>Names, without extension, of the files in path with the current extension; empty when the folder is missing.</summary>
	public static ArrayList GetLocalFileNames(string path) {
		ArrayList res = new ArrayList();
		if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return res;
		List<string> nomi = new List<string>();
		foreach (string f in Directory.GetFiles(path)) {
			string n = Path.GetFileName(f);
			if (estensione.Length > 0) {
				if (!n.EndsWith(estensione, StringComparison.Ordinal)) continue;
				n = n.Substring(0, n.Length - estensione.Length);
			} else if (Path.GetExtension(n).Length > 0) {
				continue;
			}
			nomi.Add(n);
		}
		nomi.Sort(StringComparer.Ordinal);
		res.AddRange(nomi);
		return res;
	}

	/// <summary>Replaces the store with the file's entries; a missing file leaves it empty.</summary>
	public static void LoadFile(string name, bool encrypted = false) {
		ClearAll();
		string f = fileOf(name);
		if (!File.Exists(f)) return;
		foreach (string r in File.ReadAllLines(f)) {
			int eq = r.IndexOf('=');
			if (eq <= 0) continue;
			put(r.Substring(0, eq), r.Substring(eq + 1));
		}
	}

	/// <summary>Writes the store to the file (the folder is created when missing).</summary>
	public static void SaveFile(string name, bool encrypted = false) {
		string f = fileOf(name);
		string dir = Path.GetDirectoryName(f);
		if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir)) Directory.CreateDirectory(dir);
		StringBuilder sb = new StringBuilder();
		foreach (string k in ordine) sb.Append(k).Append('=').Append(dati[k]).Append('\n');
		File.WriteAllText(f, sb.ToString());
	}

	public static void DeleteFile(string name) {
		string f = fileOf(name);
		if (File.Exists(f)) File.Delete(f);
	}

	// Key, extension, path and store are forgotten by Host.Reset (not a saveme call of the game: for the host between tests).
	static saveme() {
		UnityEngine.Host.Resetting += () => {
			chiave = string.Empty;
			estensione = string.Empty;
			percorso = null;
			ClearAll();
		};
	}

	public static void ClearAll() {
		dati.Clear();
		ordine.Clear();
	}

	static string chiaveDi(string name, int index) {
		return name + "[" + index.ToString(CultureInfo.InvariantCulture) + "]";
	}

	static void put(string k, string v) {
		if (!dati.ContainsKey(k)) ordine.Add(k);
		dati[k] = v;
	}

	public static void AddData<T>(T value, string name, int index = 0) {
		string v = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		put(chiaveDi(name, index), v.Replace("\r", " ").Replace("\n", " "));
	}

	/// <summary>float, int, string or bool; a missing or unreadable entry gives 0, false or "".</summary>
	public static T GetData<T>(string name, int index = 0) {
		string v;
		dati.TryGetValue(chiaveDi(name, index), out v);
		Type t = typeof(T);
		if (t == typeof(string)) return (T)(object)(v ?? string.Empty);
		if (v == null) return default(T);
		try {
			if (t == typeof(bool)) {
				string s = v.Trim();
				return (T)(object)(s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase));
			}
			return (T)Convert.ChangeType(v.Trim(), t, CultureInfo.InvariantCulture);
		} catch (Exception) {
			return default(T);
		}
	}
}
