using System;
using System.Globalization;

/// <summary>
/// The game-key store: one node per key (data_type = key name), text fields. A missing key or
/// field reads as "" or 0; every Set, Seti, Setf, Add and Subtract creates what is missing and
/// raises OnKeyEvent with the changed node as source (e = null), even when the value is the same.
/// Numbers are written and read in the invariant culture.
/// </summary>
public class CMLGameKeys : CML {

	public delegate void GameKeysEventHandler(object source, UDEAEvent e);
	public static event GameKeysEventHandler OnKeyEvent;

	// conteggi cumulativi per prima lettera (loader.keySortData); le ricerche non li usano
	public int[] spazio;

	public CMLGameKeys() : base() {}

	public void rebuildID() {
		Renumber();
	}

	cmlData nodo(string key) {
		cmlData n = GetFirstNodeOfType(key);
		if (n == null) n = AddNode(key);
		return n;
	}

	void avvisa(cmlData n) {
		// il delegate è già una copia: chi si toglie durante l'evento non cambia questo giro
		GameKeysEventHandler h = OnKeyEvent;
		if (h != null) h(n, null);
	}

	static string numero(float v) {
		return v.ToString(CultureInfo.InvariantCulture);
	}

	public string Value(string key, string field = "value") {
		cmlData n = GetFirstNodeOfType(key);
		return n == null ? string.Empty : n.String(field);
	}

	/// <summary>Read as a number and truncated ("2.7" → 2); missing or not a number → 0.</summary>
	public int Valuei(string key, string field = "value") {
		double d;
		if (!double.TryParse(Value(key, field).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return 0;
		return (int)d;
	}

	public float Valuef(string key, string field = "value") {
		float f;
		if (!float.TryParse(Value(key, field).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return 0f;
		return f;
	}

	public bool isStringEmpty(string key, string field = "value") {
		return Value(key, field) == string.Empty;
	}

	public void Set(string key, string value, string field = "value") {
		cmlData n = nodo(key);
		n.Set(field, value);
		avvisa(n);
	}

	public void Seti(string key, int value, string field = "value") {
		Set(key, value.ToString(CultureInfo.InvariantCulture), field);
	}

	public void Setf(string key, float value, string field = "value") {
		Set(key, numero(value), field);
	}

	public void Add(string key, float amount, string field = "value") {
		Set(key, numero(Valuef(key, field) + amount), field);
	}

	public void Subtract(string key, float amount, string field = "value") {
		Set(key, numero(Valuef(key, field) - amount), field);
	}

	public bool HasExactly(string key, float value, string field = "value") {
		return Valuef(key, field) == value;
	}

	/// <summary>
	/// Requirement "key=value" met: the key holds AT LEAST value (>=). HasExactly is the separate
	/// exact test, used where the callers want exactness (Hint, HelpManager); and the requirement
	/// parsers of ente (checkORtoken, checkANDtoken) and aK turn an unreadable or -1 number into 0,
	/// which with >= is the neutral "no requirement" rather than "must still be 0". A bare key there
	/// means key=1: at least one, which stays met when a count goes past it (hidden-object finds
	/// count up to "max" in gC; "+ key n" actions add).
	/// </summary>
	public bool DoesHave(string key, float value, string field = "value") {
		return Valuef(key, field) >= value;
	}

	public bool DoesNotHave(string key, float value, string field = "value") {
		return !DoesHave(key, value, field);
	}
}
