// Replacement of the CML markup library: written from the game's calls, plain text format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// One node: a type (data_type), its index in the list (ID) and text fields kept in the order
/// they were first set. A missing field reads as "", 0, false or a zero vector.
/// </summary>
public class cmlData {
	public string data_type = string.Empty;
	public int ID;

	Dictionary<string, string> campi = new Dictionary<string, string>();
	List<string> ordine = new List<string>();

	public cmlData(int id) {
		ID = id;
	}

	public bool HasField(string field) {
		return field != null && campi.ContainsKey(field);
	}

	public string String(string field) {
		string v;
		if (field == null || !campi.TryGetValue(field, out v)) return string.Empty;
		return v;
	}

	/// <summary>Whole numbers; a decimal text is truncated; anything else is 0.</summary>
	public int Int(string field) {
		string s = String(field).Trim();
		int i;
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
		double d;
		if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && !double.IsNaN(d)) {
			if (d >= int.MaxValue) return int.MaxValue;
			if (d <= int.MinValue) return int.MinValue;
			return (int)d;
		}
		return 0;
	}

	public float Float(string field) {
		float f;
		if (float.TryParse(String(field).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
		return 0f;
	}

	/// <summary>"1" or "true" (any case) is true; anything else, or missing, is false.</summary>
	public bool Bool(string field) {
		string s = String(field).Trim();
		return s == "1" || string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>Reads "(x, y, z)" as Vector3.ToString("f10") writes it; missing parts are 0.</summary>
	public Vector3 Vector(string field) {
		string s = String(field).Trim().TrimStart('(').TrimEnd(')');
		if (s.Length == 0) return Vector3.zero;
		string[] p = s.Split(',');
		float[] v = new float[3];
		for (int i = 0; i < p.Length && i < 3; i++) {
			float.TryParse(p[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out v[i]);
		}
		return new Vector3(v[0], v[1], v[2]);
	}

	/// <summary>Creates the field or overwrites it; null stores "".</summary>
	public void Set(string field, string value) {
		if (field == null) return;
		if (!campi.ContainsKey(field)) ordine.Add(field);
		campi[field] = value ?? string.Empty;
	}

	/// <summary>The node in the text format of CML: a "&lt;type&gt;" line, then "field=value" lines.</summary>
	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		Write(sb);
		return sb.ToString();
	}

	internal void Write(StringBuilder sb) {
		sb.Append('<').Append(CML.Escape(data_type)).Append(">\n");
		foreach (string f in ordine) {
			sb.Append(CML.Escape(f)).Append('=').Append(CML.Escape(campi[f])).Append('\n');
		}
	}
}
