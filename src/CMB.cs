using System.Collections.Generic;

/// <summary>
/// The combiner: the recipes of CombinerList and the Combine button's check.
///
/// CombinerList holds one node per recipe (after the "CML Header" node), in the CML text:
///   &lt;ricetta&gt;
///   ingr=pezzoA,pezzoB
///   ris=pezzoAB
/// "ingr" lists the ingredient item ids (commas or spaces; order free; an id twice needs it twice), "ris" is the
/// item the combination gives. Nodes without both fields are not recipes.
/// </summary>
public static class CMB {

	static CML _combiner;

	public static CML Combiner {
		get {
			return _combiner;
		}
		set {
			_combiner = value;
		}
	}

	/// <summary>
	/// Takes the items lying in the combiner slots: a recipe with exactly those ingredients hands its result to
	/// gC.combDone (the pieces are used up, the result goes to the inventory); otherwise every piece goes back.
	/// </summary>
	public static void doCombineAll() {
		List<string> dentro = new List<string>();
		foreach (slotComb sc in gC.combSlots) {
			if (sc.droppedSlot != null) dentro.Add(sc.droppedSlot.id);
		}

		string ris = trovaRicetta(dentro);
		if (ris != string.Empty) {
			gC.gControl.combDone(ris);
		} else {
			gC.gControl.combBackAll();
		}
	}

	/// <summary>
	/// The result of the recipe whose ingredients are exactly these ids, or "".
	/// </summary>
	public static string trovaRicetta(List<string> pezzi) {
		if (Combiner == null || pezzi.Count == 0) return string.Empty;
		List<string> cercati = new List<string>(pezzi);
		cercati.Sort(System.StringComparer.Ordinal);
		foreach (cmlData dato in Combiner) {
			string ris = dato.String("ris").Trim();
			List<string> ingr = ingredienti(dato);
			if (ris == string.Empty || ingr.Count != cercati.Count) continue;
			ingr.Sort(System.StringComparer.Ordinal);
			bool uguali = true;
			for (int i = 0; i < ingr.Count; i++) {
				if (ingr[i] != cercati[i]) {
					uguali = false;
					break;
				}
			}
			if (uguali) return ris;
		}
		return string.Empty;
	}

	/// <summary>
	/// True when the item is an ingredient of some recipe (the combination aid of slot).
	/// </summary>
	public static bool inRicetta(string id) {
		if (Combiner == null || string.IsNullOrEmpty(id)) return false;
		foreach (cmlData dato in Combiner) {
			if (dato.String("ris").Trim() != string.Empty && ingredienti(dato).Contains(id)) return true;
		}
		return false;
	}

	static List<string> ingredienti(cmlData dato) {
		return new List<string>(dato.String("ingr").Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries));
	}
}
