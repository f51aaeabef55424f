/*
 * Provides a skip button for the weights minigame run by the pesiRotella in master. Once master's
 * setupToken is nonzero and while its gameToken is 0, a tap on this object flashes the sprite,
 * logs an analytics event and calls master.gameCompletato(). Handlers are attached in Start only
 * when the game is unfinished and removed in OnLeaveScene.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class skip_pesi : MonoBehaviour {

	public pesiRotella master;
	
	private int myinst;
	/// <summary>
	/// Set by the first accepted tap and never cleared.
	/// </summary>
	private bool noclick;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private skip_pesi hitMe;
	private SpriteRenderer rende;
	private cmlData dato;
	
	void Start(){
		if ( SYLADOR.GameKeys.Valuei(master.gameToken,"value") == 0){
			myinst = transform.GetInstanceID();
			sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
			noclick = false;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = false;
		}
	}
	
	public void OnTap (TapGesture gesture) {
		// Taps are ignored until master's setup key is nonzero.
		if (SYLADOR.GameKeys.Valuei(master.setupToken,"value") == 0 ||
			noclick ||
			gC.overlayOps ||
		    sC.noInput ||
		    gC.guiOps ||
		    sC.noMiniSkip)
			return;
		
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0)
			return;
		hitter = hit[0];
		
		foreach (RaycastHit2D h in hit){
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<skip_pesi>();
		if (hitMe is skip_pesi){
			// The game key is re-read here, so a game finished after Start can no longer be
			// skipped.
			if (hitMe.transform.GetInstanceID() == myinst &&
				SYLADOR.GameKeys.Valuei(master.gameToken,"value") == 0) {			
				noclick = true;
				gC.gControl.buttonSound.slPlay(0.9f,1.1f);
				rende.enabled = true;
				UnityAnalytics.CustomEvent("MiniPesi", new Dictionary<string, object>
				                      {
					{ "par", 1 }
				});
				master.gameCompletato();				
				// Hides the flash after 0.15 s.
				Invoke("callBackClick",0.15f);
			}
		}
	}
	
	private void callBackClick(){
		rende.enabled = false;
	}
		
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture -= OnTap;
		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		
	}
}
