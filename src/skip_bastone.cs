/*
 * Turns a tap on this sprite into an instant skip of the staff-opening minigame while the
 * bastone_aperto key is 0. The tap flashes the sprite, plays sounds and logs an analytics event,
 * then sends apriBastone to every object in minigameObj. Tap handling is attached in Start only in
 * that case and detached in OnLeaveScene.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class skip_bastone : MonoBehaviour {

	public GameObject[] minigameObj;
	public AudioSource suono;
	
	/// <summary>
	/// Cleared only by enabler, which runs only from Start, so one accepted tap disables further
	/// skips.
	/// </summary>
	private bool nomore;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private SpriteRenderer rende;
	
	// Use this for initialization
	void Start () {
		if (SYLADOR.GameKeys.Valuei("bastone_aperto","value") == 0){
			sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
			enabler ();
		}
	}
	
	public void OnTap (TapGesture gesture) {
		if (nomore ||
		    gC.overlayOps ||
		    sC.noInput ||
		    gC.guiOps ||
		    sC.noMiniSkip)
			return;
		
		hit = Physics2D.RaycastAll (sC.cameraMain.ScreenToWorldPoint (gesture.Position), Vector2.zero);
		if (hit.Length == 0)
			return;
		hitter = hit [0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		
		// Matching is by collider name, so any topmost collider sharing this object's name also
		// triggers the skip.
		if (hitter.collider.name == transform.collider2D.name){
			rende.enabled = true;
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f,1.1f);
			if (suono && !suono.isPlaying)
				suono.slPlay();
			UnityAnalytics.CustomEvent("MiniBastoneAntiqua", new Dictionary<string, object>
			                      {
				{ "par", 1 }
			});
			// The message goes out after 0.05 s and the sprite hides after 0.2 s;
			// DontRequireReceiver lets objects without an apriBastone method sit in the list.
			Invoke("doSkip",0.05f);
			Invoke ("colorBack", 0.2f);			
		}
	}
	
	void doSkip(){
		foreach(GameObject go in minigameObj){
			go.SendMessage("apriBastone",SendMessageOptions.DontRequireReceiver);
		}
		CancelInvoke("doSkip");
	}
	
	void colorBack(){
		rende.enabled = false;
		CancelInvoke("colorBack");
	}
	
	void enabler(){
		// rende is first fetched here; OnTap, which also uses it, is only attached alongside this
		// call.
		if (rende == null)
			rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		nomore = false;
	}
	
		
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture -= OnTap;
		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		
	}
}
