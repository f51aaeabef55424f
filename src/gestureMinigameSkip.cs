/*
 * Lets a tap on this sprite skip the parent gestureMinigame: it plays the button sound, sends a
 * MiniSpecchio analytics event with par 1, calls completato and flashes the sprite. Handlers are
 * added in Start only while the game token is not 1 and removed on scene leave. A tap is ignored
 * while sC.noMiniSkip is set, but master.freeze is not checked.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLADOR;

public class gestureMinigameSkip : MonoBehaviour {
	private gestureMinigame master;
	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private gestureMinigameSkip hitMe;
	/// <summary>
	/// After a skip nothing here clears this, so each instance accepts at most one skip per Start.
	/// </summary>
	private bool nomore;
	private SpriteRenderer rende;

	void Start(){
		master = transform.parent.GetComponent<gestureMinigame>();
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		if(GameKeys.Valuei(master.gameToken) != 1){
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore = false;
		}
	}

	public void OnTap(TapGesture gesture){
		if(nomore) return;
		if(gC.overlayOps) return;
		if(gC.guiOps) return;
		if(sC.noInput) return;
		if(sC.noMiniSkip) return;

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length == 0) return;
		// Keeps the hit with the highest sortingOrder; the first hit wins a tie.
		hitter = hit[0];
		foreach(RaycastHit2D h in hit) {
			if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<gestureMinigameSkip>();
		if(hitMe is gestureMinigameSkip && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken) == 1){
			nomore = true;
			gC.gControl.buttonSound.slPlay(.9f, 1.1f);
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("par", 1);
			UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniSpecchio", eventData);
			master.completato();
			rende.enabled = true;
			Invoke("clicked", .1f);
		}
	}

	/// <summary>
	/// Only hides the pressed sprite; nomore stays set.
	/// </summary>
	void clicked(){
		rende.enabled = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

}
