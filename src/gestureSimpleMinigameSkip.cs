/*
 * Lets a tap on this sprite finish the parent gestureSimpleMinigame without drawing the symbol.
 * Handlers are attached in Start only while the game token is not 1 and detached on scene leave. A
 * tap counts when no overlay, GUI, input or skip block is active, the topmost collider under it is
 * this instance and the setup token is 1. It then plays the button sound, logs a MiniCapricorno
 * event and calls gameComplete.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLADOR;

public class gestureSimpleMinigameSkip : MonoBehaviour {
	private gestureSimpleMinigame master;
	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private gestureSimpleMinigameSkip hitMe;
	private bool nomore;
	private SpriteRenderer rende;

	void Start(){
		master = transform.parent.GetComponent<gestureSimpleMinigame>();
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
		// Picks the highest sortingOrder hit, the first one winning ties.
		hitter = hit[0];
		foreach(RaycastHit2D h in hit) {
			if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<gestureSimpleMinigameSkip>();
		if(hitMe is gestureSimpleMinigameSkip && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken) == 1){
			nomore = true;
			gC.gControl.buttonSound.slPlay(.9f, 1.1f);
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("par", 1);
			UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniCapricorno", eventData);
			// gameComplete also freezes input, restores drag tolerance, disables the recognizer
			// and stores the game token as 1.
			master.gameComplete();
			rende.enabled = true;
			Invoke("clicked", .1f);
		}
	}

	/// <summary>
	/// nomore is not cleared, so later taps on this button are ignored.
	/// </summary>
	void clicked(){
		rende.enabled = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

}
