/*
 * Acts as a skip button for the basamento puzzle. A tap on this object, accepted only while the
 * puzzle is unsolved, flashes its sprite for 0.25 s, plays sounds, sends a MiniBasamento analytics
 * event and calls game.gameDone. Leaving the scene removes the tap and leave handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using slCommon;

public class basamentoSkip : MonoBehaviour {

	public minigameBasamento game;
	public AudioSource suono;

	private bool nomore;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private SpriteRenderer rende;
	private basamentoSkip hitMe;
	private int myinst;

	void Start() {
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		if (SYLADOR.GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			myinst = transform.GetInstanceID();
			nomore = false;
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
		}
	}
	
	public void OnTap(TapGesture gesture) {
		// Besides nomore, taps are dropped while an overlay is open, input is off or sC.noMiniSkip
		// is set.
		if (nomore || gC.overlayOps || sC.noInput || sC.noMiniSkip) return; 
		hit = Physics2D.RaycastAll(
			sC.cameraMain.ScreenToWorldPoint (gesture.Position),
			Vector2.zero
		);
		if (hit.Length == 0) return;
		// Picks the topmost hit by renderer sorting order, so a sprite drawn over this button
		// takes the tap.
		hitter = hit[0];
		foreach (RaycastHit2D temp in hit) {
			if (temp.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = temp;
			}
		}
		
		hitMe = hitter.transform.GetComponent<basamentoSkip>();
		if ((hitMe is basamentoSkip) && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			rende.enabled = true;
			// nomore is never cleared in this class, so the skip fires at most once per instance.
			nomore = true;
			slAudio.slPlay(gC.gControl.buttonSound, 0.9f, 1.1f);
            if (suono && !suono.isPlaying) slAudio.slPlay(suono);

			int par = 1;
			string evtName = "MiniBasamento";
			var evtParams = new Dictionary<string, object>();
			evtParams.Add("par", par);
            UnityAnalytics.CustomEvent(evtName, evtParams);
			
			Invoke("colorBack", 0.25f);
			game.gameDone();
		}
	}
	
	private void colorBack() {
		rende.enabled = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}
}
