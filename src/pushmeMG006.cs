/*
 * Runs a tap button that cycles through seq. Each matching tap advances pos, wrapping to 0, and
 * gameSpecificOps sets the key at pos to 1 and every other seq key to 0, so one key is on at a
 * time. Start applies startPos first. Further taps are blocked for 0.1 s.
 */
using SYLADOR;

using UnityEngine;

public class pushmeMG006 : MonoBehaviour {
	
	public string id;
	
	public GameObject clickpic;
	
	public AudioSource suono;
	
	public AudioSource suonob;
	
	public string[] seq;
	
	public int startPos;
	
	bool noclick;
	
	string taggo;
	
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	
	pushmeMG006 hitMe;
	
	int i;
	int pos;
	
	void Start () {
		
		clickpic.SetActive(false);
		
		taggo = gameObject.tag;
		noclick = false;
		
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
		
		gC.gControl.AbbandonaScena += OnLeaveScene;
		
		gameSpecificOps(startPos);
		
		pos = startPos;
		
	}
	
	public void OnTap (TapGesture gesture) {
		
		if (gC.overlayOps || sC.noInput || gC.guiOps) {
			return;
		}
		
		if (!noclick) {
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
			
			hitMe = hitter.transform.GetComponent<pushmeMG006>();
			// Matches on id, so every button sharing an id advances on one tap.
			if (hitMe is pushmeMG006 && hitMe.id == id) {
				
				noclick = true;
				
				clickpic.SetActive(true);
				
				pos ++;
				
				// Wraps around: with 3 entries, pos 2 becomes 3 and is reset to 0.
				if (pos >= seq.Length) {
					pos = 0;
				}
				
				gameSpecificOps(pos);
				
				if (suono) {
					suono.slPlay();
				}
				
				if (suonob) {
					suonob.slPlay();
				}
				
				Invoke("clickPickOff", 0.1f);
				
			}
		}
	}
	
	/// <summary>
	/// Sets seq[val] to 1 and all other entries to 0; a val outside the range turns all of them
	/// off.
	/// </summary>
	void gameSpecificOps (int val) {
		
		for (i = 0; i < seq.Length; i++) {
			if(i == val) {
				GameKeys.Seti(seq[i], 1, "value");
			}
			else {
				GameKeys.Seti(seq[i], 0, "value");
			}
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
