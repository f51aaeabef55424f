/*
 * A skip button that completes the globe minigame without solving it. Start takes the master from
 * the parent and subscribes only while the minigame token is 0. Taps are also ignored while
 * sC.noMiniSkip is set. A tap that lands on it first in sorting order plays the button sound,
 * shows the sprite and sends a "MiniMappamondo" analytics event. It then calls
 * master.gameCompletato, which stores "1" under the token and disables the page-turn areas.
 * callBack hides the sprite after 0.1 s.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLADOR;

public class mappamondoSkip : MonoBehaviour
{
	int myinst;
	bool noclick; 
	RaycastHit2D hitter;
	RaycastHit2D[] hit;		
	mappamondoSkip hitMe;
	SpriteRenderer rende;
	
	mappamondoMaster master;
	
	void Start()
	{
		// Like the reset button, this expects mappamondoMaster on the parent transform.
		master = transform.parent.GetComponent<mappamondoMaster>();
		// un po in ritardo rispetto agli altri
		if(GameKeys.Valuei(master.minigameToken)==0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = false;
		}
	}
	
	public void OnTap(TapGesture gesture)
	{
		// se giro a vuoto invia lancio
		if(!noclick && !gC.overlayOps && !sC.noInput && !gC.guiOps && !sC.noMiniSkip) {
			// raytrek
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
			if(hit.Length == 0) return;
			// quale ha l'order in layer maggiore?
			hitter = hit[0];
			for (int i=0; i<hit.Length; i++) {
				if(hit[i].collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
					hitter = hit [i];
			}
			// se ho colpito me stesso
			hitMe = hitter.transform.GetComponent<mappamondoSkip>();
			// After gameCompletato has stored "1" under the token, this check makes later taps do
			// nothing.
			if(hitMe is mappamondoSkip && hitMe.transform.GetInstanceID()==myinst && GameKeys.Valuei(master.minigameToken)==0) {
				// playsnd
				noclick = true;
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				rende.enabled = true;
				// analytica :)
				// Sends a custom analytics event before completing.
				UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniMappamondo", new Dictionary<string, object>{{"par", 1}});
				// The master's completion path is shared with a solved puzzle, so the same sound,
				// key write and collider disabling follow.
				master.gameCompletato();
				Invoke ("callBack", 0.1f);
			}
		}
	}
	
	void callBack()
	{
		rende.enabled = false;
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
