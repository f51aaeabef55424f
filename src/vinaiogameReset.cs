/*
 * A reset button for a vinaiogamePuls master. A tap on it works only while the master is active
 * and its token is 0. It then plays the button sound, empties the master through doSvuota, and
 * shows its own sprite for 0.1 s. During that time, further taps are ignored.
 */
using UnityEngine;
public class vinaiogameReset : MonoBehaviour {
	
	// definizioni
	public vinaiogamePuls master;
	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private vinaiogameReset hitMe;
	private bool nomore = false;
	private SpriteRenderer rende;
	
	// Global Execute

	void Start() {
		rende = GetComponent<SpriteRenderer>();
		// The sprite is hidden until the button is pressed.
		rende.enabled = false;
		if (SYLADOR.GameKeys.Valuei(master.token) == 0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += this.OnLeaveScene;
			nomore = false;
		}
	}
	
	public void OnTap(TapGesture gesture) {
		if (nomore || !master.gameObject.activeInHierarchy || gC.overlayOps || gC.guiOps || sC.noInput) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<vinaiogameReset>();
		// The key is checked again because the game may have been completed after Start ran.
		if (hitMe is vinaiogameReset && (hitMe.transform.GetInstanceID() == myinst) && (SYLADOR.GameKeys.Valuei(master.token) == 0)) {
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			master.doSvuota();
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
	}
	
	/// <summary>
	/// Runs 0.1 s after a press; it hides the sprite and accepts taps again.
	/// </summary>
	void clicked() {
		nomore = false;
		rende.enabled = false;
	}
	
	// Events Manage

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= this.OnLeaveScene;
	}
}
