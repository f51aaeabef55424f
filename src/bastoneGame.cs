/*
 * Checks a three-entry combination on a stick. Each addThis call records one entry and advances
 * the lit click keys, and after the third entry the input is compared with the first three
 * comma-separated values of sequenza. A mismatch clears the input and plays a bad click, while a
 * match sets the keys that mark the minigame solved and the stick open. Leaving the scene while
 * unsolved puts the click keys back to their first position.
 */
using UnityEngine;
using slCommon;

public class bastoneGame : MonoBehaviour {
	
	public string sequenza;
	public GameObject bastoneClosed;
	public GameObject bastoneOpened;
	public GameObject pizzinoRotolo;
	public GameObject pizzinoOpen;
	public GameObject scatto01;
	public GameObject scatto02;
	public GameObject scatto03;
	public AudioSource scattoSound;
	public AudioSource scattoBadSound;
	public AudioSource scattoOpen;
	
	[HideInInspector]
	public bool nomore;

	private string[] seq;
	private string[] inputSeq;
	private int seqPos;
	private int seqPosLimit;
	private bool seqOK;
	
	private void Awake() {
		// Trim only strips the ends of the whole string, so a space after a comma stays part of
		// that entry and must match exactly.
		seq = sequenza.Trim().Split(',');
		seqPosLimit = seq.Length - 1;
		inputSeq = new string[seq.Length];
		seqPos = -1;
		seqOK = false;
	}
	
	private void Start () {
		if (SYLADOR.GameKeys.Valuei("pulsanti_bastone", "value") == 0) {
			nomore = false;
		} else {
			nomore = true;
		}

		if (SYLADOR.GameKeys.Valuei("minigame_bastone_risolto", "value") == 0) {
			gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
			resetPosAll();
		}
	}
	
	public void addThis(string voce) {
		if (seqPos <= seqPosLimit) {
			seqPos ++;
			inputSeq[seqPos] = voce;
			incPos(seqPos);
			// The check runs on the third entry: for sequenza "a,b,c", the inputs a, b, c open the
			// stick, while a, b, x start over from the first click.
			if (seqPos == 2) {
				seqOK = true;
				for (int i=0; i<3; i++) {
					if (seq[i] != inputSeq[i]) {
						seqOK = false;
						seqPos = -1;
						resetPos();
						return;
					}
				}
				if (seqOK) {
					apriBastone();
				}
			}
		}
	}
	
	private void apriBastone() {
			SYLADOR.GameKeys.Seti("bastone_scatto_0", 0);
			SYLADOR.GameKeys.Seti("bastone_scatto_1", 0);
			SYLADOR.GameKeys.Seti("bastone_scatto_2", 1);
			SYLADOR.GameKeys.Seti("bastone_aperto", 1);
			SYLADOR.GameKeys.Seti("minigame_bastone_risolto", 1);
			SYLADOR.GameKeys.Seti("pulsanti_bastone", 1);
			SYLADOR.GameKeys.Seti("pizzino_bastone_visto", 1);
			SYLADOR.GameKeys.Seti("insegnavista", 1);
			SYLADOR.GameKeys.Seti("minigame_bastoneskip_tappo", 1);
			SYLADOR.GameKeys.Seti("minigame_bastonehelp_tappo", 1);
		// pulsanti_bastone was just set to 1 above, so this sets nomore to true.
		if (SYLADOR.GameKeys.Valuei("pulsanti_bastone", "value") == 0) {
			nomore = false;
		} else {
			nomore = true;
		}
	}
	
	private void incPos(int p) {
		// Position 2 changes no keys here; the check that follows either opens the stick or resets
		// them.
		switch (p) {
			case 0:
				SYLADOR.GameKeys.Seti("bastone_scatto_0", 0);
				SYLADOR.GameKeys.Seti("bastone_scatto_1", 1);
				SYLADOR.GameKeys.Seti("bastone_scatto_2", 0);
				break;
			case 1:
				SYLADOR.GameKeys.Seti("bastone_scatto_0", 0);
				SYLADOR.GameKeys.Seti("bastone_scatto_1", 0);
				SYLADOR.GameKeys.Seti("bastone_scatto_2", 1);
				break;
		}
		slAudio.slPlay(scattoSound);
	}
	
	private void resetPos() {
		SYLADOR.GameKeys.Seti("bastone_scatto_0", 1);
		SYLADOR.GameKeys.Seti("bastone_scatto_1", 0);
		SYLADOR.GameKeys.Seti("bastone_scatto_2", 0);
		slAudio.slPlay(scattoBadSound);
	}
	
	private void resetPosAll() {
		SYLADOR.GameKeys.Seti("bastone_scatto_0", 1);
		SYLADOR.GameKeys.Seti("bastone_scatto_1", 0);
		SYLADOR.GameKeys.Seti("bastone_scatto_2", 0);
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		resetPosAll();
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}
}
