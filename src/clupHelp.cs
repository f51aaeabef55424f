/*
 * Shows a help text when this object's sprite is the topmost thing tapped and an optional game-key
 * condition holds. popUpIn hooks OnTap to the camera's TapRecognizer and OnLeaveScene to the
 * scene-leave event, and popUpOut or OnLeaveScene unhooks them. The nomore flag blocks taps while
 * a help is showing and after popUpOut, and clicked clears it 0.1 seconds after a hit.
 */
using UnityEngine;

public class clupHelp : MonoBehaviour {

	public string setupToken = string.Empty; // chiave da controllare se impostata
	public string campoToken = "value"; // campo da controllare nella chiave indicata
	public int valoreToken = -1; // valore da controllare nella chiave indicata

	public string helpText = string.Empty; // testo key dell'help

	private int myinst;

	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private clupHelp hitMe;
	private bool nomore;
	private bool setupOk;

	private SpriteRenderer rende;

	// Use this for initialization
	void Start() {
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
    }

	/// <summary>
	/// Each call adds the handlers again, so it should be matched by popUpOut or a scene leave
	/// before it runs a second time.
	/// </summary>
	void popUpIn() {
		rende.enabled = false;
		myinst = transform.GetInstanceID();

		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;

		gC.gControl.AbbandonaScena += OnLeaveScene;

		nomore = false;
	}

	void popUpOut() {
		nomore = true;
		rende.enabled = false;

		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;

		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	public void OnTap(TapGesture gesture) {
		if (nomore || gC.overlayOps || gC.guiOps) { return; }

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) { return; }
		// Among all colliders under the tap, keeps the one whose renderer has the highest
		// sortingOrder, and on a tie the earlier hit stays.
		hitter = hit[0];
		foreach (var h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<clupHelp>();

        // An empty setupToken means there is no condition; otherwise the key's field must equal
        // valoreToken exactly.
        if (setupToken == string.Empty) {
            setupOk = true;
        } else if (SYLADOR.GameKeys.Valuei(setupToken, campoToken) == valoreToken) {
            setupOk = true;
        } else {
            setupOk = false;
        }

        // Reacts only when the topmost hit is this same object, compared by transform instance id.
        if (hitMe is clupHelp && hitMe.transform.GetInstanceID() == myinst && setupOk) {
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			gC.gControl.ttx.showText(babel.trd(helpText), "helpback");
			rende.enabled = true;

			Invoke("clicked", 0.1f);
		}
	}

	void clicked() {
		rende.enabled = false;
		nomore = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;

		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
