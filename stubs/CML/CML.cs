// Replacement of the CML markup library: written from the game's calls, plain text format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// A list of cmlData nodes; ID == index after every change made through this class.
///
/// Text format (what LoadFile and ParseFile read and SaveFile writes):
///   &lt;CML Header&gt;
///   &lt;some type&gt;
///   field=value
/// A line "&lt;type&gt;" opens a node (the type may hold spaces); each "field=value" line after it
/// adds a field, split at the FIRST '=', the value running to the end of the line (it may hold
/// '=', ',', '@', '(', spaces, or nothing). Blank lines, lines without '=' and lines before the
/// first node are ignored. Nothing is escaped (see Escape).
/// </summary>
public class CML : IEnumerable<cmlData>, IDisposable {

	List<cmlData> elementi = new List<cmlData>();

	public CML() {}

	public CML(string data) {
		if (!string.IsNullOrEmpty(data)) ParseFile(data);
	}

	public List<cmlData> Elements {
		get { return elementi; }
	}

	public int Count {
		get { return elementi.Count; }
	}

	public cmlData this[int index] {
		get { return elementi[index]; }
	}

	public IEnumerator<cmlData> GetEnumerator() {
		return elementi.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return elementi.GetEnumerator();
	}

	/// <summary>Sets every node's ID to its index.</summary>
	protected void Renumber() {
		for (int i = 0; i < elementi.Count; i++) elementi[i].ID = i;
	}

	/// <summary>Appends a new node of that type.</summary>
	public cmlData AddNode(string type) {
		cmlData n = new cmlData(elementi.Count);
		n.data_type = type ?? string.Empty;
		elementi.Add(n);
		return n;
	}

	/// <summary>Out-of-range indexes (-1 for a node not found) do nothing.</summary>
	public void RemoveNode(int index) {
		if (index < 0 || index >= elementi.Count) return;
		elementi.RemoveAt(index);
		Renumber();
	}

	public int GetFirstNodeOfTypei(string type) {
		for (int i = 0; i < elementi.Count; i++) {
			if (elementi[i].data_type == type) return i;
		}
		return -1;
	}

	/// <summary>null when absent.</summary>
	public cmlData GetFirstNodeOfType(string type) {
		int i = GetFirstNodeOfTypei(type);
		return i < 0 ? null : elementi[i];
	}

	public bool ContainsANodeOfType(string type) {
		return GetFirstNodeOfTypei(type) >= 0;
	}

	/// <summary>
	/// The nodes whose field equals value, in list order; an empty list, never null.
	/// includeZero: whether nodes whose "value" field is a number equal to 0 are included.
	/// Decided from the callers: every true caller needs such nodes (gC.OnLevelWasLoaded lists a scene's
	/// hidden-object items found or not, shown "value/max" with not found = 0; gC.checkLimbo
	/// collects limbo items, whose value is 0 until checkLimbo sets it to 1; helpManager's
	/// "value"/"hId" searches hold text values, unaffected). The false callers want only live
	/// nodes: loader.check turns each result into an inventory slot (owned items: value 1;
	/// never-taken or used-up items: 0), gC.OnRealMapButton takes the visited scenes, whose nodes have
	/// no numeric "value" and so all stay (the current scene's node, which it dereferences, is
	/// always there). A missing or non-numeric "value" never excludes a node.
	/// </summary>
	public List<cmlData> DataWithField(string field, string value, bool includeZero = true) {
		List<cmlData> res = new List<cmlData>();
		string v = value ?? string.Empty;
		foreach (cmlData n in elementi) {
			if (!n.HasField(field) || n.String(field) != v) continue;
			if (!includeZero && isZero(n.String("value"))) continue;
			res.Add(n);
		}
		return res;
	}

	static bool isZero(string s) {
		double d;
		return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d == 0;
	}

	/// <summary>
	/// Reads the text resource of that bare name (Resources/&lt;name&gt;.txt beside the build)
	/// and replaces the nodes with it. Nothing is encrypted here: the flag is ignored. A missing
	/// resource leaves the list empty.
	/// </summary>
	public void LoadFile(string name, bool encrypted = false) {
		UnityEngine.TextAsset ta = UnityEngine.Resources.Load(name) as UnityEngine.TextAsset;
		if (ta == null) {
			Console.Error.WriteLine("CML: resource not found: " + name);
			elementi.Clear();
			return;
		}
		ParseFile(ta.text);
	}

	/// <summary>Replaces the nodes with those in the text.</summary>
	public void ParseFile(string text) {
		elementi.Clear();
		if (text == null) return;
		cmlData corrente = null;
		string[] righe = text.Split('\n');
		foreach (string r in righe) {
			string riga = r.EndsWith("\r") ? r.Substring(0, r.Length - 1) : r;
			string t = riga.Trim();
			if (t.Length == 0) continue;
			if (t.Length >= 2 && t[0] == '<' && t[t.Length - 1] == '>') {
				corrente = AddNode(t.Substring(1, t.Length - 2));
				continue;
			}
			if (corrente == null) continue;
			string l = riga.TrimStart();
			int eq = l.IndexOf('=');
			if (eq <= 0) continue;
			corrente.Set(l.Substring(0, eq).Trim(), l.Substring(eq + 1));
		}
		Renumber();
	}

	/// <summary>The whole list as text.</summary>
	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		foreach (cmlData n in elementi) n.Write(sb);
		return sb.ToString();
	}

	/// <summary>Writes the text to the path; the same plain text whatever the flag.</summary>
	public void SaveFile(string path, bool encrypted = false) {
		File.WriteAllText(path, ToString());
	}

	/// <summary>Empties the list; the object stays usable.</summary>
	public void Dispose() {
		elementi.Clear();
	}

	/// <summary>
	/// Values and types are written as they are; only a line break inside one (which the game never
	/// stores) is written as the two characters \n, the game's own line-break mark in texts
	/// (gC.refreshTaskNotes), and so reads back as that mark.
	/// </summary>
	internal static string Escape(string s) {
		if (string.IsNullOrEmpty(s)) return string.Empty;
		if (s.IndexOf('\n') < 0 && s.IndexOf('\r') < 0) return s;
		return s.Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
	}
}
