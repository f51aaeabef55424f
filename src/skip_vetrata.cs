/*
 * Provides a skip button for the stained-glass minigame that listens for taps while
 * minigame_vetrata_completato is 0. Once the cerchivetrata_inseriti key is 1, a tap on itself
 * plays sounds, flashes the sprite and logs an analytics event. It then sends GameCompleted to
 * every object in minigameObj.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class skip_vetrata : MonoBehaviour {

	public GameObject[] minigameObj;
	public AudioSource suono;
	
	private bool nomore;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private SpriteRenderer rende;
	
	// Use this for initialization
	void Start () {
		if (SYLADOR.GameKeys.Valuei("minigame_vetrata_completato","value") == 0){
			sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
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
		
		// With cerchivetrata_inseriti not yet 1 the tap is ignored without setting nomore, so a
		// later tap can still succeed; matching is by collider name.
		if (hitter.collider.name == transform.collider2D.name 
			&& SYLADOR.GameKeys.Valuei("cerchivetrata_inseriti","value") == 1
		){
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f,1.1f);
			if (suono && !suono.isPlaying)
				suono.slPlay();
			rende.enabled = true;
			UnityAnalytics.CustomEvent("MiniVetrata", new Dictionary<string, object>
			                      {
				{ "par", 1 }
			});
			// The flash ends after 0.2 s while the messages go out at once, and objects lacking
			// GameCompleted are skipped silently.
			Invoke ("colorBack", 0.2f);
			foreach(GameObject go in minigameObj){
				go.SendMessage("GameCompleted",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void colorBack(){
		rende.enabled = false;
	}
	
	void enabler(){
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
