/*
 * A skip button for the memory game: a tap sends a "MiniMemory" analytics event, sets
 * master.gameSkipped, calls master.complete and flashes the sprite for a tenth of a second. It
 * subscribes to taps and scene exit only while the master's token value is 0, and on each tap also
 * refuses to act when sC.noMiniSkip is set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class minigameMemorySkip : MonoBehaviour {

	private minigameMemoryMaster master;
    private int myinst;
    private RaycastHit2D[] hit;
    private RaycastHit2D hitter;
    private minigameMemorySkip hitMe;
	private bool nomore;
	private SpriteRenderer rende;


	void Start () {
		master = transform.parent.GetComponent<minigameMemoryMaster>();
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		
		if (SYLADOR.GameKeys.Valuei(master.token, "value") == 0) {
			
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += new GestureRecognizerTS<TapGesture>.GestureEventHandler(OnTap);
			gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
			nomore = false;
		}
	}
	

	// tocco
	public void OnTap(TapGesture gesture) {
		// Same gates as the reset button, plus the global noMiniSkip flag.
		if (nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip) return;
		
		// determino eventuale oggetto cliccato tra piu' oggetti affini nella stessa posizione
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		if (hit.Length > 0) hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) hitter = h;
		}
		
		// effettuo reazione all'oggetto corrispondente
		hitMe = hitter.transform.GetComponent<minigameMemorySkip>();
		if (hitMe is minigameMemorySkip && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei(master.token, "value") == 0) {
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);

			// The event carries a single "par" entry with value 1.
			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("par", 1);
			UnityAnalytics.CustomEvent("MiniMemory", eventData);

			// complete() sets gameSkipped as well, so a skip and a win leave the same state.
			master.gameSkipped = true;
			master.complete(); // neccessaria per la modifica di progetto
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
    }
    /// <summary>
    /// Unlike the reset button this never clears nomore, so after one skip the button ignores every
    /// later tap.
    /// </summary>
    private void clicked() {
		rende.enabled = false;
	}


	
	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= new GestureRecognizerTS<TapGesture>.GestureEventHandler(OnTap);
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}
}
