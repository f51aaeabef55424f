/*
 * Runs a tappable peg linked to a cell (casella). While the base minigame is unsolved, a tap
 * matching this id shows clickpic and looks up which carrier sits in the cell through the key
 * "<casella.id>_contained". It swaps that carrier's crd and crdb values, mirrors the carrier's
 * entity and stores the new content in the cell. Taps are blocked for 0.3 s until clickPickOff
 * runs.
 */
using SYLADOR;

using UnityEngine;

public class piolino : MonoBehaviour {
	
	public GameObject clickpic;
	
	public AudioSource suono;
	
	public ente casella;
	
	public string id;
	
	bool noclick;
	
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	
	piolino hitMe;
	
	string container;
	
	string portatore;
	string contenuto;
	string contenutob;
	
	void Start () {
		
		clickpic.SetActive(false);
		
		// Taps are subscribed only while the minigame is unsolved; otherwise the peg stays
		// disabled.
		if(GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			noclick = false;
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
		else {
			noclick = true;
		}
		
		container = casella.id + "_contained";
	}
	
	public void OnTap (TapGesture gesture) {
		
		if (noclick || gC.overlayOps || sC.noInput || gC.guiOps) {
			return;
		}
		
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint( gesture.Position ), Vector2.zero);
		
		if (hit.Length == 0) {
			return;
		}
		
		hitter = hit[0];
		
		foreach ( RaycastHit2D colpito in hit ) {
			if (colpito.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = colpito;
			}
		}
		
		hitMe = hitter.transform.GetComponent<piolino>();
		// Matches on id, so every peg sharing an id reacts to the same tap.
		if (hitMe is piolino && hitMe.id == id && GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			
			noclick = true;
			
			clickpic.SetActive(true);
			
			// An empty cell only plays the sound and unblocks input; no swap happens.
			if (GameKeys.isStringEmpty(container, "value")) {
			
				if (suono) {
					suono.slPlay();
				}
				
				Invoke("clickPickOff", 0.3f);
				
				return;
			}
			
			portatore = GameKeys.Value(container, "bring");
			contenuto = GameKeys.Value(portatore, "crd");
			contenutob = GameKeys.Value(portatore, "crdb");
			
			// The swap runs only if the carrier, crd and crdb are all non-empty.
			if (portatore != string.Empty && contenuto != string.Empty && contenutob != string.Empty) {
				GameKeys.Set(portatore, contenuto, "crdb");
				GameKeys.Set(portatore, contenutob, "crd");
				
				foreach ( ente ent in sC.enti ) {
					if (ent.id == portatore) {
						// Negating the x scale mirrors the carrier horizontally.
						ent.transform.localScale = new Vector3 (ent.transform.localScale.x * -1, ent.transform.localScale.y, ent.transform.localScale.z);
						break;
					}
				}
				
				if (casella.entSound && !casella.entSound.isPlaying) {
					casella.entSound.slPlay();
				}
				
				// The cell now records the value that was crdb before the swap.
				GameKeys.Set(container, contenutob, "value");
			}
			
			if (suono) {
				suono.slPlay();
			}
			
			Invoke("clickPickOff", 0.3f);
			
		}
	}
	
	void clickPickOff () {
		clickpic.SetActive(false);
		noclick = false;
	}
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
