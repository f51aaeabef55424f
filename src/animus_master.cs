/*
 * Runs a dial puzzle: the player steps a pointer around a ring of graphic keys and must make a
 * fixed list of signed step counts in order, each completed count lighting the next of six letter
 * graphics. Start builds the ring and both lists, and keeps copies of the lists, only while the
 * puzzle is unsolved. addStep moves the pointer and checks each step, and a wrong direction starts
 * an animated reset that restores the lists from those copies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using slCommon;

public class animus_master : MonoBehaviour
{
	private List<string> elenco = new List<string>();
	private List<string> lettere = new List<string>();
	private List<string> lettereTemp = new List<string>();
	private List<int> seq = new List<int>();
	private List<int> seqTemp = new List<int>();
	private string prefisso = "lettera_";
	private string suffisso = "_grafica";
	public AudioSource suonoScattoBig;
	public AudioSource suonoScattoSmall;
	private int idx;
	private int pos;
	private int prev;
	private int passi;
	private char ltr;
	private bool nomore;
	
	private void Start ()
	{
		if (SYLADOR.GameKeys.Valuei("minigame_animus_completato", "value") == 0) {
			elenco.Add("partenza_grafica");
			// The loop stops before Z and skips J and W, so elenco holds the start slot plus 23
			// letters, 24 entries in all.
			for (idx='A'; idx<'Z'; idx++) {
				if (idx != 'J' && idx != 'W') {
					ltr = (char)idx;
					elenco.Add(prefisso + ltr + suffisso);
					SYLADOR.GameKeys.Seti(prefisso + ltr + suffisso, 0);
				}
			}
			// The sign of each target gives the required direction and its size gives the step
			// count: -4 needs four steps with dir false as passi runs -1, -2, -3, -4.
			seq.Add(1);
			seq.Add(12);
			seq.Add(-4);
			seq.Add(3);
			seq.Add(8);
			seq.Add(-2);
			seqTemp.Clear();
			seq.ForEach(delegate(int obj) { seqTemp.Add(obj); });
			
			lettere.Add("A_grafica");
			lettere.Add("N_grafica");
			lettere.Add("I_grafica");
			lettere.Add("M_grafica");
			lettere.Add("U_grafica");
			lettere.Add("S_grafica");
			lettereTemp.Clear();
			lettere.ForEach(delegate(string obj) { lettereTemp.Add(obj); });
			lettere.ForEach(delegate(string obj) { SYLADOR.GameKeys.Seti(obj, 0); });
		}
	}

	public void addStep(bool dir) {
		if (nomore) return;
		if (seq[0] > 0) {
			if (!dir) {
				resetGame();
				return;
			}
		} else {
			if (dir) {
				resetGame();
				return;
			}
		}
		
		prev = pos;
		if (dir) { pos ++; passi++;} else { pos --; passi--;}
		// Wraps the 24-entry ring: a forward step from 23 gives 0, and a backward step from 0
		// gives 23.
		if (pos >= elenco.Count) pos = 0;
		if (pos < 0) pos = elenco.Count-1;
		
		SYLADOR.GameKeys.Seti(elenco[prev], 0);
		SYLADOR.GameKeys.Seti(elenco[pos], 1);
		
		if (seq[0] == passi) {
			slAudio.slPlay(suonoScattoBig, 0.9f, 1.1f);
			SYLADOR.GameKeys.Seti(lettere[0], 1);
			passi = 0;
			seq.RemoveAt(0);
			lettere.RemoveAt(0);
		}
		
		if (seq.Count == 0) {
			nomore = true;
			SYLADOR.GameKeys.Seti("minigame_animus_completato", 1);
		}
	}
	
	private void resetGame() {
		// nomore stays true until doResetGame ends, so steps taken during the animation are
		// ignored.
		nomore = true;
		StartCoroutine("doResetGame");
	}
	
	private IEnumerator doResetGame() {
		for (idx=pos; idx >=0; idx--) {
			slAudio.slPlay(suonoScattoSmall, 0.9f, 1.1f);
			if (idx > 0) {
				SYLADOR.GameKeys.Seti(elenco[idx-1], 1);
				SYLADOR.GameKeys.Seti(elenco[idx], 0);
			}
			if (idx < lettereTemp.Count) {
				SYLADOR.GameKeys.Seti(lettereTemp[idx], 0);
			}
			yield return new WaitForSeconds(0.05f);
			yield return new WaitForEndOfFrame();
		}
		
		pos = 0;
		prev = 0;
		passi = 0;
		seq.Clear();
		seqTemp.ForEach(delegate(int obj) { seq.Add(obj); });
		lettere.Clear();
		lettereTemp.ForEach(delegate(string obj) { lettere.Add(obj); });
		nomore = false;
		
		StopCoroutine("doResetGame");
	}
}
