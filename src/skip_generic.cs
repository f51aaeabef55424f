/*
 * Provides a reusable skip button that works while gameTokenName is not 1. It waits for
 * myTokenName to reach 1, then accepts a single tap on itself. That tap flashes the sprite, plays
 * sounds, optionally logs analEventName and sends GameCompleted to each object in minigameObj. Key
 * events for myTokenName re-evaluate availability during the scene, so the button can unlock
 * without a reload.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class skip_generic : MonoBehaviour {

	public string myTokenName;
	public string gameTokenName;
	public GameObject[] minigameObj;
	public AudioSource suono;
	public float autoActivateTime;
	/// <summary>
	/// Empty means no analytics event is sent.
	/// </summary>
	public string analEventName = string.Empty;
	
	/// <summary>
	/// True blocks taps; it is set both while myTokenName is not 1 and after a successful tap.
	/// </summary>
	private bool nomore;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private SpriteRenderer rende;
	
	// Use this for initialization
	void Start () {
		if (SYLADOR.GameKeys.Valuei(gameTokenName,"value") != 1){
			rende = GetComponent<SpriteRenderer>();
			
			sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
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
		
		if (hitter.collider.name == transform.collider2D.name){
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f,1.1f);
			if (suono && !suono.isPlaying)
				suono.slPlay();
			
			//analytics
			if (analEventName != string.Empty){
				UnityAnalytics.CustomEvent(analEventName, new Dictionary<string, object>
				                      {
					{ "par", 1 }
				});
			}
			rende.enabled = true;
			Invoke ("colorBack", 0.2f);
			foreach(GameObject go in minigameObj){
				// GameCompleted goes out immediately, while the sprite flash ends after 0.2 s;
				// objects without that method are skipped silently.
				go.SendMessage("GameCompleted",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void colorBack(){
		rende.enabled = false;
	}
	
	private void OnKeyEventHappened(object source, SYLADOREvent e){
		cmlData dato = source as cmlData;
		// Only events for myTokenName matter, and enabler then reads the key's current value
		// rather than anything carried by the event.
		if (dato.data_type == myTokenName)
			enabler();
	}
	
	void enabler(){
		// Example: with myTokenName at 0 the button stays hidden and inert; once it becomes 1, the
		// next key event for it clears nomore and taps work.
		if (SYLADOR.GameKeys.Valuei(myTokenName,"value") == 1){
			autoActivate();
		}
		else {
			rende.enabled = false;
			nomore = true;
		}
	}
	
	private void autoActivate(){
		rende.enabled = false;
		nomore = false;
	}
		
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture -= OnTap;
		
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		
	}
}
