/*
 * Acts as a one-time skip button for the pipe puzzle. A tap on its own collider, while the puzzle
 * is unfinished and the water has started, sends an analytics event. The same tap drains the
 * network slowly from deFlate and flashes the button's sprite for 0.1 seconds.
 */
using UnityEngine;

public class pelemSkip : MonoBehaviour {
	public pelem deFlate;
	int myinst;
	RaycastHit2D[] hit;
	RaycastHit2D hitter;
	pelemSkip hitMe;
	bool nomore;
	SpriteRenderer rende;

	void Start () {
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		// Subscribes only while the puzzle is unfinished; nomore then blocks any second skip.
		if (SYLADOR.GameKeys.Valuei("minigame_tubi_completo", "value") == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore = false;
		}
	}

	public void OnTap(TapGesture gesture) {
		if (nomore || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		// Picks the topmost hit by sorting order, so a covered button ignores the tap.
		hitter = hit[0];
		foreach (RaycastHit2D it in hit) {
			if (it.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = it;
			}
		}
		hitMe = hitter.transform.GetComponent<pelemSkip>();
		if (hitMe is pelemSkip && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei("minigame_tubi_completo", "value") == 0 && SYLADOR.GameKeys.Valuei("capattrezzi_acqua_partita", "value") == 1) {
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			int param_skp = 1;
			string evtName = "MiniTubi";
			System.Collections.Generic.Dictionary<string, object> evtParams = new System.Collections.Generic.Dictionary<string, object>();
			evtParams.Add("par", param_skp);
			UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(evtName, evtParams);
			if (deFlate != null) deFlate.DeFill(true);
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
	}

	void clicked () {
		rende.enabled = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
