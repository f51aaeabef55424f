/*
 * Represents one playable key. Its sprite is shown while the dispatcher's latest note equals its
 * id. In player mode, a finger press on its collider registers it with the parent noteDispatcher
 * and plays its note. A pinch gesture suppresses presses until the pinch ends.
 */
using UnityEngine;

public class noteReceiver : MonoBehaviour {
	public dt.nota id;
	SpriteRenderer me;
	noteDispatcher master;
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	Transform trn;
	int colInstance;
	bool blocca;

	void Awake () {
		trn = transform;
		me = GetComponent<SpriteRenderer>();
		me.enabled = false;
		colInstance = trn.collider2D.GetInstanceID();
		blocca = false;
	}
	
	void Start () {
		master = transform.GetComponentInParent<noteDispatcher>();
		if (SYLADOR.GameKeys.Valuei(master.gameComplete, "value") == 0) {
			sC.cameraMain.GetComponent<FingerDownDetector>().OnFingerDown += OnFingerDown;
			sC.cameraMain.GetComponent<PinchRecognizer>().OnGesture += OnPinch;
			master.noteEvent += OnEsegui;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}

	void OnEsegui(dt.nota source) {
		if (source == id) {
			me.enabled = true;
		} else me.enabled = false;
	}

	void OnPinch(PinchGesture gesture) {
		if (gesture.Phase == ContinuousGesturePhase.Ended) {
			blocca = false;
		} else {
			blocca = true;
		}
	}

	void OnFingerDown(FingerDownEvent e) {
		// nomore is set after a successful press and cleared by the dispatcher on finger up, which
		// limits each touch to one note.
		if (blocca || !master.isPlayer || master.blocco || master.nomore || sC.pinching || gC.overlayOps || sC.noInput || gC.guiOps) return;
		// A zero-direction ray tests only the touched point; the hit with the highest sorting
		// order wins, the earliest one on ties, so only the topmost receiver reacts.
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(e.Position), Vector2.zero);
		if (hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D it in hit) {
			if (it.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = it;
			}
		}
		if (hitter.collider.GetInstanceID() == colInstance && (!sC.pinching && !blocca)) {
			master.activeReceiver(this);
			master.esegui(id);
			master.nomore = true;
		}
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<FingerDownDetector>().OnFingerDown -= OnFingerDown;
		sC.cameraMain.GetComponent<PinchRecognizer>().OnGesture -= OnPinch;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		master.noteEvent -= OnEsegui;
	}
}
