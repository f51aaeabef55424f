/*
 * A reset button for the memory game: a tap on it plays the button sound, calls master.popped and
 * flashes its sprite for a tenth of a second. It subscribes to taps and scene exit only while the
 * master's token value is 0, and checks that value again on each tap.
 */
using UnityEngine;

public class minigameMemoryReset : MonoBehaviour {

	private minigameMemoryMaster master;
    private int myinst;
    private RaycastHit2D[] hit;
    private RaycastHit2D hitter;
    private minigameMemoryReset hitMe;
	private bool nomore;
	private SpriteRenderer rende;


	void Start () {
		master = transform.parent.GetComponent<minigameMemoryMaster>();
		rende = GetComponent<SpriteRenderer>();
		// The sprite is shown only as a brief press flash.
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
		// Ignored while a press is in progress, while the master component is disabled, or while
		// an overlay, GUI or global input lock is active.
		if (nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput) return;

		// determino eventuale oggetto cliccato tra piu' oggetti affini nella stessa posizione
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		if (hit.Length > 0) hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) hitter = h;
		}
		
		// effettuo reazione all'oggetto corrispondente
		hitMe = hitter.transform.GetComponent<minigameMemoryReset>();
		// The token is rechecked here, so a reset cannot happen once the token has left 0 during
		// the scene.
		if (hitMe is minigameMemoryReset && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei(master.token, "value") == 0) {
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
            master.popped(); // neccessaria per la modifica di progetto
			rende.enabled = true;
			// clicked clears nomore after 0.1 s, so presses are accepted at most about once per
			// tenth of a second.
			Invoke("clicked", 0.1f);
		}
    }
    private void clicked() {
        nomore = false;
		rende.enabled = false;
	}



	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= new GestureRecognizerTS<TapGesture>.GestureEventHandler(OnTap);
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}
}
