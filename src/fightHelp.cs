/*
 * Turns this sprite into a tappable help spot. While the minigame is enabled it listens to taps on
 * the main camera and finds the topmost 2D collider under the finger. If that collider belongs to
 * this object, it shows the translated helpText and flashes its sprite for a tenth of a second.
 * Subscriptions are added in minigameEnabled and removed on disable, completion or leaving the
 * scene.
 */
using UnityEngine;

public class fightHelp : MonoBehaviour {

	public string helpText = string.Empty;

	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private fightHelp hitMe;
	/// <summary>
	/// Blocks taps while the minigame is off and during the short flash; clicked clears it.
	/// </summary>
	private bool nomore = false;
	private bool setupOk = false;

	private SpriteRenderer rende;
	private fightMaster master;

	#region Unity events

	void Awake() {
		master = transform.parent.GetComponent<fightMaster>();
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
	}

	#endregion

	#region Internal

	/// Reset a inizio finestra gact
	private void minigameEnabled() {
		rende.enabled = false;
		// Stored so OnTap can tell whether the topmost hit is this object, since every help spot
		// receives every tap.
		myinst = transform.GetInstanceID();

		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
		gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
		nomore = false;

		setupOk = true;
	}

	/// Reset a fine gioco o chiusura GAME
	private void minigameDisabled() {
		nomore = true;
		setupOk = false;
		rende.enabled = false;

		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	/// Reset a fine gioco o chiusura GAME
	private void minigameCompleted() {
		minigameDisabled();
	}

	/// Metodo in esecuzione all'onTap
	private void OnTap(TapGesture gesture) {
		if (nomore || gC.overlayOps || gC.guiOps) {
			return;
		}

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) {
			return;
		}
		hitter = hit[0];

		// Among all colliders at the tap point, the one with the highest sortingOrder wins; on a
		// tie the earlier hit is kept.
		foreach (var o in hit) 
			if (o.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) 
			{
				hitter = o;
			}

		hitMe = hitter.transform.GetComponent<fightHelp>();
		if (hitMe is fightHelp) {
			if (hitMe.transform.GetInstanceID() == myinst && setupOk) {
				nomore = true;
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				gC.gControl.ttx.showText(babel.trd(helpText), "helpback");
				rende.enabled = true;
				Invoke("clicked", 0.1f);
			}
		}
	}

	void clicked() {
		rende.enabled = false;
		nomore = false;
	}

	/// evento chiamato all'uscita dal game della scena
	private void OnLeaveScene(object source, UDEAEvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	#endregion
}
