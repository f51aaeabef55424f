/*
 * Runs a draw-a-symbol puzzle: a point-cloud recognizer completes the game when the recognized
 * template name equals nomeSimbolo, while drags spawn a trail object that follows the finger.
 * popUpIn unlocks input, lowers the camera DragRecognizer's move tolerance, blocks pinch and
 * forces minimum zoom. popUpOut and gameComplete undo this, and gameComplete also stores 1 in the
 * game token. The drag handler is attached only while the game token is 0.
 */
using UnityEngine;
using SYLADOR;

public class gestureSimpleMinigame : MonoBehaviour {
	public string gameToken, setupToken, nomeSimbolo;
	public string ditoSortLayer = "CLOSEUP";
	public int ditoSortinOrder = 105;
	public GameObject dito;
	public AudioSource simboloRiconosciuto;
	public float nuovaTolleranzaDrag = 2.0f;
	public float tempoAggiuntivoPersistenzaDito = .5f;
	[HideInInspector]
	public bool freeze;
	private PointCloudRegognizer recognizer;
	private DragRecognizer dragReco;
	private int dragFingerIndex;
	private float startTollerance, lineTime;
	private Transform ditoTrn;
	private TrailRenderer ditoLine;
	private GameObject ditoTemp;
	private Vector3 offset = new Vector3(0, 0, -.1f);

	void Awake () {
		recognizer = GetComponent<PointCloudRegognizer>();
		dragReco = sC.cameraMain.GetComponent<DragRecognizer>();
		// Saved before any change so the shared recognizer's tolerance can be restored later.
		startTollerance = dragReco.MoveTolerance;
		recognizer.enabled = false;
		// Gestures are ignored until popUpIn clears this.
		freeze = true;
	}

	void Start () {
		if(GameKeys.Valuei(gameToken) == 0){
			sC.cameraMain.GetComponent<DragRecognizer>().OnGesture += OnDrag;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}

	void popUpIn(){
		sC.screenController.setMinZoom();
		sC.noPinch = true;
		recognizer.enabled = true;
		dragReco.MoveTolerance = nuovaTolleranzaDrag;
		freeze = false;
	}

	void popUpOut(){
		freeze = true;
		dragReco.MoveTolerance = startTollerance;
		recognizer.enabled = false;
		sC.noPinch = false;
	}

	public void gameComplete(){
		freeze = true;
		simboloRiconosciuto.slPlay();
		dragReco.MoveTolerance = startTollerance;
		recognizer.enabled = false;
		sC.noPinch = false;
		GameKeys.Seti(gameToken, 1);
	}

	void OnCustomGesture(PointCloudGesture gesture){
		if(freeze) return;
		if(gC.overlayOps) return;
		if(sC.noInput) return;
		if(gC.guiOps) return;
		if(GameKeys.Valuei(setupToken) == 0) return;
		if(gesture.RecognizedTemplate.name == nomeSimbolo){
			gameComplete();
		}
	}

	public void OnDrag(DragGesture gesture){
		if(freeze) return;
		if(gC.overlayOps) return;
		if(sC.noInput) return;
		if(gC.guiOps) return;
		if(GameKeys.Valuei(setupToken) == 0) return;
		FingerGestures.Finger finger = gesture.Fingers[0];
		if(gesture.Phase == ContinuousGesturePhase.Started){
			dragFingerIndex = finger.Index;
			lineTime = Time.time;
			// Each new drag spawns a fresh dito at the touch point, shifted by offset, and records
			// the start time.
			ditoTemp = (GameObject)Instantiate(dito, sC.cameraMain.ScreenToWorldPoint(gesture.StartPosition) + offset, Quaternion.identity);
			ditoTrn = ditoTemp.transform;
			ditoLine = ditoTrn.GetComponent<TrailRenderer>();
			ditoLine.renderer.sortingLayerName = ditoSortLayer;
			ditoLine.renderer.sortingOrder = ditoSortinOrder;
		}else{
			// Only the starting finger moves or ends the trail; -1 after Ended ignores later
			// phases until the next Started.
			if(finger.Index == dragFingerIndex){
				if(gesture.Phase == ContinuousGesturePhase.Updated){
					ditoTrn.position = sC.cameraMain.ScreenToWorldPoint(gesture.Position) + offset;
				} else if(gesture.Phase == ContinuousGesturePhase.Ended){
					if(ditoLine != null){
						// A 0.15 s flick gives 0.65, at most 0.7, so the object is destroyed at
						// once; a 1 s drag gives 1.5 and it stays.
						ditoLine.time = Time.time - lineTime + tempoAggiuntivoPersistenzaDito;
						if(ditoLine.time <= .7f){
							Destroy(ditoTrn.gameObject);
						}
					}
					dragFingerIndex = -1;
				}
			}
		}
	}

	public void OnLeaveScene(object source, SYLADOREvent e){
		sC.cameraMain.GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
