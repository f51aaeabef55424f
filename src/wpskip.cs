/*
 * Runs a skip button that ends the walker game at once. It stops every walker, places each on the
 * last waypoint of its path and calls wpMaster.gameCompletato. A tap also sends a custom analytics
 * event named "MiniAltareTempio" with par set to 1. The button ignores taps while sC.noMiniSkip is
 * set.
 */
using UnityEngine;

public class wpskip : MonoBehaviour {

	public wpWalker[] walkers;

	private int myinst;
	private bool noclick = false;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private wpskip hitMe;
	private SpriteRenderer rende;
	private wpMaster master;

	private void Start () {
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = false;
			master = transform.parent.GetComponent<wpMaster>();
		}
	}

	private void doSkip () {
		foreach (wpWalker obj in walkers){
			// Setting moveDir to 0 stops FixedUpdate from moving the walker. The path cursor is
			// left where it was.
			obj.moveDir = 0;
			obj.mioMovimento.slStop();
			obj.transform.position = obj.waypath.wp[(obj.waypath.wp.Count - 1)].position;
		}
		master.gameCompletato();
	}

	public void OnTap (TapGesture gesture) {
		if (sC.noInput || noclick || gC.overlayOps || gC.guiOps || sC.noMiniSkip) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length <= 0) return;
		hitter = hit [0];
		foreach (RaycastHit2D hitFound in hit) {
			if (hitFound.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = hitFound;
			}
		}
		hitMe = hitter.transform.GetComponent<wpskip>();
		if(hitMe is wpskip){
			if(hitMe.transform.GetInstanceID() == myinst){
				// After the first skip, later taps are ignored for the rest of this scene.
				noclick = true;
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				rende.enabled = true;

				int myParam = 1;
				UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniAltareTempio",new System.Collections.Generic.Dictionary<string, object>{{"par",myParam}});

				Invoke("callBack",0.1f);
				doSkip();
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
