/*
 * Runs a reset button for the walker game. A tap flashes its sprite for 0.1 s, plays a click and
 * sends every listed walker backward through reset. As each walker reaches its start it calls
 * wpMaster.resetButton, and after all four the start button works again.
 */
using UnityEngine;

public class wpreset : MonoBehaviour {
	
	public wpWalker[] walkers;
	
	private int myinst;
	private bool noclick = false;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private wpreset hitMe;
	private SpriteRenderer rende;
	
	private void Start () {
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = false;
		}
	}
	
	private void Begin() {
		foreach(wpWalker obj in walkers){
			obj.reset();
		}
	}
	
	public void OnTap (TapGesture gesture) {
		if (sC.noInput || noclick || gC.overlayOps || gC.guiOps) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length <= 0) return;
		hitter = hit [0];
		foreach (RaycastHit2D hitFound in hit) {
			if (hitFound.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = hitFound;
			}
		}
		hitMe = hitter.transform.GetComponent<wpreset>();
		if(hitMe is wpreset){
			// The completion key is checked again because it can be set after Start, by the master
			// or by the skip button.
			if(hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0){
				rende.enabled = true;
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				// callBack hides the flash sprite 0.1 s later.
				Invoke("callBack",0.1f);
				Begin();
			}
		}
	}

	private void callBack () {
		rende.enabled = false;
	}

	public void OnLeaveScene(System.Object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
