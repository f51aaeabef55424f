/*
 * On start, if two game keys each hold their required value, sets a third key's field to the given
 * value, writing only when it differs.
 */
using UnityEngine;
using SYLADOR;

public class SingleTokenDoubleCheck : MonoBehaviour {

	public string require1Chiave;
	public string require1Campo;
	public string require1Valore;

	public string require2Chiave;
	public string require2Campo;
	public string require2Valore;

	public string chiave;
	public string campo;
	public string valore;
	// Use this for initialization
	void Start () {
		if (GameKeys.Value (require1Chiave, require1Campo) == require1Valore
		    && GameKeys.Value(require2Chiave, require2Campo) == require2Valore)
			if (GameKeys.Value (chiave, campo) != valore)
				GameKeys.Set (chiave, valore, campo);	
	}
}
