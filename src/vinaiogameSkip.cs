/*
 * A skip button for a vinaiogamePuls master. A tap on it works only while the master is active and
 * unfinished, and when no blocking flag is set, including sC.noMiniSkip. The tap plays the button
 * sound, sends a "MiniVinaio" analytics event with par set to 1, and calls master.skipGame. It
 * also flashes its sprite for 0.1 s.
 */
using UnityEngine;

using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

public class vinaiogameSkip : MonoBehaviour {

	public vinaiogamePuls master;
	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private vinaiogameSkip hitMe;
	private bool nomore = false;
	private SpriteRenderer rende;
	
	// Global Execute

	void Start() {
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		if (SYLADOR.GameKeys.Valuei(master.token) == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += this.OnLeaveScene;
			nomore = false;
		}
	}
	
	public void OnTap(TapGesture gesture) {
		if (nomore || !master.gameObject.activeInHierarchy || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<vinaiogameSkip>();
		if (hitMe is vinaiogameSkip && (hitMe.transform.GetInstanceID() == myinst) && (SYLADOR.GameKeys.Valuei(master.token) == 0)) {
			// nomore is never cleared, since clicked only hides the sprite, so the button acts
			// once per scene.
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			UnityAnalytics.CustomEvent("MiniVinaio", new Dictionary<string, object>
			{
				{ "par", 1 },
			});
			master.skipGame();
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
	}
	
	/// <summary>
	/// Hides the pressed sprite 0.1 s after a tap.
	/// </summary>
	void clicked() {
		rende.enabled = false;
	}

	// Events Manage

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= this.OnLeaveScene;
	}
}
