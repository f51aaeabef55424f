/*
 * Runs the start button. A tap swaps its sprite for rendeb, clears the master's race state and
 * sends every walker forward with walk(1). master.noClick is set at once, which blocks further
 * taps until wpMaster.resetButton sees all four walkers return or popUpIn clears it.
 */
using UnityEngine;

public class wpstarter : MonoBehaviour {
	
	public wpWalker[] walkers;
	public wpMaster master;
	public SpriteRenderer rendeb;
	
	private int myinst;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private wpstarter hitMe;
	private SpriteRenderer rende;
	
	private void Start () {
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = true;
			rendeb.enabled = false;
		}
	}
	
	private void Begin() {
		// Setting this first keeps walker drags and repeat taps from mixing with a race in
		// progress.
		master.noClick = true;
		rende.enabled = false;
		rendeb.enabled = true;
		master.reset();
		foreach(wpWalker obj in walkers){
			obj.walk(1);
		}
	}
	
	public void OnTap (TapGesture gesture) {
		if (sC.noInput || master.noClick || gC.overlayOps || gC.guiOps) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length <= 0) return;
		hitter = hit [0];
		foreach (RaycastHit2D hitFound in hit) {
			if (hitFound.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = hitFound;
			}
		}
		hitMe = hitter.transform.GetComponent<wpstarter>();
		if(hitMe is wpstarter){
			if(hitMe.transform.GetInstanceID() == myinst && !master.noClick){
				Begin();
			}
		}
	}

	public void OnLeaveScene(System.Object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
