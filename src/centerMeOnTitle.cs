/*
 * Scales and places this renderer to fill the screen. It then reports through the ready method of
 * whichever of mainTitle, introPlayer or finalScript sits on the parent, looked up in that order,
 * and deactivates itself.
 */
using UnityEngine;

public class centerMeOnTitle : MonoBehaviour {

	public bool simpleCenter = false;
	public bool screenFit = false;
	public bool screen16 = false;
	private Camera cameraMain;
	private Renderer scenaRend;
	private float estensioneScena;
	private float scenaScale;
	private float offperc = 0f;
	private Vector4 areaSchermo;
	private Transform scenaBase;
	
	private mainTitle master;
	private introPlayer masterIntro;
	private finalScript masterCoda;

	void Awake() {
		scenaBase = transform;
		cameraMain = Camera.main;
		scenaRend = scenaBase.renderer;
		master = scenaBase.parent.GetComponent<mainTitle>();
		if (master == null) {
			masterIntro = scenaBase.parent.GetComponent<introPlayer>();
		}
		if (masterIntro == null) {
			masterCoda = scenaBase.parent.GetComponent<finalScript>();
		}
	}
	
	void Start () {
		if (screenFit) {
			scenaBase.localScale = new Vector3(Screen.width / (wrldToSptn(scenaRend.bounds.max).x - wrldToSptn(scenaRend.bounds.min).x), Screen.height / (wrldToSptn(scenaRend.bounds.max).y - wrldToSptn(scenaRend.bounds.min).y), 1);
		} else {
			// Screens of aspect 1.25 or below fit the height and wider ones fit the width: a
			// renderer spanning 800 pixels on a 1600-pixel-wide screen gets scale 2.
			if (cameraMain.aspect <= 1.25f) {
				estensioneScena = (wrldToSptn(scenaRend.bounds.max).y - wrldToSptn(scenaRend.bounds.min).y);
				scenaScale = Screen.height / estensioneScena;
			} else {
				estensioneScena = (wrldToSptn(scenaRend.bounds.max).x - wrldToSptn(scenaRend.bounds.min).x);
				scenaScale = Screen.width / estensioneScena;
			}
			
			// screen16 further stretches x by 16/9 after the uniform fit.
			scenaBase.localScale = new Vector3 (scenaScale * (screen16?(16f/9f):1), scenaScale, 1);
		}
		if (simpleCenter) {
			scenaBase.position = Vector3.zero;
		} else {
			// Sets the pivot's screen height to its distance above the bounds bottom, which lines
			// that bottom edge up with the screen bottom, raised by offperc of the screen height
			// (0 here); x and z are kept.
			scenaBase.position = new Vector3 (scenaBase.position.x, scrToWptn (wrldToSptn(scenaBase.position) - wrldToSptn(scenaRend.bounds.min) + new Vector3(0, Screen.height * offperc, 0)).y, scenaBase.position.z);
		}
		areaSchermo = new Vector4(scenaRend.bounds.min.x, scenaRend.bounds.min.y, scenaRend.bounds.max.x, scenaRend.bounds.max.y);
		if (master != null) {
			master.ready(this);
		} else if (masterIntro != null) {
			masterIntro.ready(this);
		} else if (masterCoda != null) {
			masterCoda.ready(this);
		}
		scenaBase.gameObject.SetActive(false);
	}
	
	private Vector3 wrldToSptn(Vector3 val) {
		return cameraMain.WorldToScreenPoint(val);
	}
	public Vector3 scrToWptn(Vector3 val) {
		return cameraMain.ScreenToWorldPoint(val);
	}
}
