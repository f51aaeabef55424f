/*
 * Start turns each entry of linee into an array of child vucciriaFontanaGamePuls pieces, matched
 * by id, and does this only while the token is 0. checkState scans each line for minVal
 * neighbouring pieces with the same stato. If no line has such a run, the puzzle is complete:
 * token is set to 1 and noclick stays true. Otherwise noclick is cleared.
 */
using UnityEngine;

public class vucciriaFontanaGameMaster : MonoBehaviour {
	
	public string token;										// token db
	public string[] linee;										// lineeper controlli intersezioni
	[HideInInspector]
	public bool noclick;
	public int minVal = 3;										// elementi minimi per linee
	public AudioSource suonoFlip;
	
	private vucciriaFontanaGamePuls[] tutti;
	private vucciriaFontanaGamePuls[][] elementi;
	private bool completo = false;
	private int contatore;
	private int ix;
	private int jx;
	private int ex;
	private int kx;
	
	void Start () {
		if (SYLADOR.GameKeys.Valuei(token) == 0) {
			tutti = GetComponentsInChildren<vucciriaFontanaGamePuls>();
			elementi = new vucciriaFontanaGamePuls[linee.Length][];
			for (ix = 0; ix < linee.Length; ix++) {
				// Commas and spaces both separate ids, and empty entries are dropped, so "a, b,c"
				// becomes a, b, c.
				string[] comp = linee[ix].Split(new char[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				elementi[ix] = new vucciriaFontanaGamePuls[comp.Length];
				for (ex = 0; ex < comp.Length; ex++) {
					for (jx = 0; jx < tutti.Length; jx++) {
						// The first child with a matching id fills the slot; an id with no match
						// leaves the slot null.
						if (comp[ex] == tutti[jx].id) {
							elementi[ix][ex] = tutti[jx];
							break;
						}
					}
				}
				comp = null;
			}
			tutti = null;
		}
	}
	
	public void checkState () {
		// Clicks are blocked during the check and stay blocked if the puzzle turns out complete.
		noclick = true;
		completo = true;
		for (ix = 0; ix < elementi.Length; ix++) {
			contatore = 1;
			for (jx = 1; jx < elementi[ix].Length; jx++) {
				// A null slot (id with no child) breaks the run like a switch of another state.
				if (elementi[ix][jx] == null || elementi[ix][jx-1] == null || elementi[ix][jx].stato != elementi[ix][jx-1].stato) {
					contatore = 1;
				} else {
					contatore = contatore + 1;
					// For example, with minVal 3, states 1,1,0,0,0 reach a count of 3 at the fifth
					// piece, so the puzzle is not complete.
					if (contatore == minVal) {
						completo = false;
						break;
					}
				}
			}
			if (!completo) break;
		}
		if (completo) {
			SYLADOR.GameKeys.Seti(token, 1);
		} else {
			noclick = false;
		}
	}
}
