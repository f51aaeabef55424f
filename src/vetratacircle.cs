/*
 * A rotating circle in a puzzle. A tap on its own collider turns it by one step, and the direction
 * depends on which side of its centre was hit. It also turns its slave circle in the opposite
 * direction. Each turn animates in doRotation. When the turn ends, the key named by id is set to 1
 * if the circle rests at solution, or 0 if it does not. Handlers are attached in Start only while
 * the completion key is 0, and they are detached in OnLeaveScene.
 */
using UnityEngine;
using System.Collections;
public class vetratacircle : MonoBehaviour {
	
	// definizioni

	public string id;
	public AudioSource suonoS;		// audio
	public AudioSource suonoE;		// audio
	public float step;
	public vetratacircle slave;		// cerchio figlio che ruota in direzione opposta
	public float solution;			// angolo della soluzione
	
	private bool nomore;
	private bool ruota;
	private float angolo;			// angolo trigonometrico di rotazione
	private float dir = 1f;		// direzione
	private float attua;			// angolo attuale -trigonometrico-
	private float i;
	private Transform trn;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;

	
	// Global Methods

	void Start() {
		trn = transform;
		if (SYLADOR.GameKeys.Valuei("minigame_vetrata_completato") == 0) {
			nomore = false;
			ruota = false;
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += this.OnLeaveScene;
		}
	}
	
	// Local Methods
	
	public void OnTap(TapGesture gesture) {
		if (gC.overlayOps || sC.noInput || gC.guiOps || nomore) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		// Of all colliders under the tap, keep the one whose renderer has the highest
		// sortingOrder; on a tie the earliest hit wins.
		hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		// controllo azioni
		if (hitter.collider.name == trn.collider2D.name) {
			if (hitter.point.x >= trn.position.x) {
				dir = 1f;
			} else {
				dir = -1f;
			}
			execRotation();
			if (slave != null) {
				slave.execRotation(dir);
			}
		}
	}
	
	/// <summary>
	/// Setting dir to 0 leaves angolo at solution, so doRotation animates the circle straight to
	/// the answer; nomore blocks further taps.
	/// </summary>
	public void GameCompleted() {
		nomore = true;
		dir = 0;
		angolo = solution;
		attua = trn.eulerAngles.z;
		StartCoroutine("doRotation");
	}
	
	/// <summary>
	/// A nonzero ndir comes from the master circle, and it is inverted so the slave turns the other
	/// way. Each turn adds 45/step degrees, so step 3 gives 15 degrees.
	/// </summary>
	public void execRotation(float ndir = 0) {
		if (ndir != 0) {
			dir = ndir * -1f;
		}
		angolo += dir * (45 / step);
		attua = trn.eulerAngles.z;
		StartCoroutine("doRotation");
	}

	IEnumerator doRotation() {
		if (suonoS != null && suonoE != null) {
			suonoE.slStop();
			suonoS.slPlay();
		}
		i = 0f;
		while (i <= 1f) {
			// The per-frame move is limited to i degrees, and i grows from 0 to 1. The rotation
			// can therefore stop short, which is why it is snapped to angolo afterwards.
			trn.eulerAngles = new Vector3(0, 0, Mathf.MoveTowardsAngle(trn.eulerAngles.z, angolo, i));
			yield return new WaitForEndOfFrame();
			// With step 1 the animation runs at 0.75 speed.
			i += Time.deltaTime * step * (step == 1 ? 0.75f : 1f);
		}
		StopCoroutine("doRotation");
		trn.rotation = Quaternion.AngleAxis(angolo, Vector3.forward);
		if (suonoS != null && suonoE != null) {
			suonoS.slStop();
			suonoE.slPlay();
		}
		// The rotation counts as solved only if the circle is within 0.01 degrees of solution; a
		// solved circle stores 1 and stops here.
		if (id != string.Empty) {
			if (Mathf.Abs(Mathf.DeltaAngle(trn.eulerAngles.z, solution)) < 0.01f) {
				SYLADOR.GameKeys.Seti(id, 1);
				yield break;
			}
		}
		SYLADOR.GameKeys.Seti(id, 0);
	}

	// Events Manage

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= this.OnLeaveScene;
	}
}
