/*
 * Moves one piece along a wpoint path. A finger drag snaps it node to node, or it walks on its
 * own: forward from the starter, backward from reset. FixedUpdate interpolates each segment over
 * 1/speed seconds (four times faster backward), advancing the path cursor until no node is left.
 * It then reports to wpMaster: Arrived after a forward run, resetButton after a backward one.
 * Touching a "minigameSpecial" trigger on a forward, non-dragged run stops the walk and plays a
 * bump shake. accendiSemafori and resetSemafori set the flags that gate dragging and collisions.
 */
using UnityEngine;
using System.Collections;

public class wpWalker : MonoBehaviour {
	
	public wpoint waypath;
	public float speed = 1;
	public int notmovepathpoint = 10;
	public AudioSource trascinamento;
	public AudioSource mioMovimento;
	[HideInInspector]public int moveDir = 0;
	public bool notmove = false;
	
	private Transform trn;
	private float idx;
	private float inizioTratto;
	private float diffTempo;
	private Vector3 oldPos;
	private int dragFingerIndex;
	private int myinst;
	private int sidx;
	private int tempDir = 0;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private wpWalker hitMe;
	private wpMaster master;
	private bool notMoveCalled;
	private bool avoidCollision;
	private bool noDrag;
	private bool altareSimboliUrto = false;
	private Transform startTrn;
	private Transform endTrn;
	
	private void Start () {
		accendiSemafori();
		trn = transform;
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			sC.cameraMain.GetComponent<DragRecognizer>().OnGesture += OnDrag;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			master = trn.parent.GetComponent<wpMaster>();
			myinst = trn.GetInstanceID();
			// Snapping to the nearest node also sets waypath.curNode, which later walks use as
			// their starting cursor.
			trn.position = waypath.findNearestNode(trn.position).position;
		}
	}
	
	/// <summary>
	/// walk(-1) from wp[0] clamps to node 0, ends its run and calls master.resetButton. So each
	/// walker reports back, and the fourth report re-enables the start button.
	/// </summary>
	public void popUpIn () {
		resetSemafori();
		trn.position = waypath.wp[0].position;
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			reset();
		}
	}
	
	
	public void popUpOutBegin () {
		accendiSemafori();
		StopAllCoroutines();
		if (SYLADOR.GameKeys.Valuei("minigame_altare_completato") == 0) {
			reset();
		}
	}
	
	public void reset () {
		StopAllCoroutines();
		walk(-1);
	}
	
	void FixedUpdate () {
		if(!altareSimboliUrto && moveDir != 0){
			// For example, with speed 2 and moving backward, a segment takes 0.125 s, because
			// (t*2)*4 reaches 1 at t = 0.125.
			diffTempo = ((Time.fixedTime - inizioTratto) * speed)*((moveDir < 0)?4f:1f);
			if(diffTempo <= 1){
				trn.position = Vector3.Lerp(startTrn.position, endTrn.position, diffTempo);
			} else {
				if(waypath.moreNode(moveDir)){
					// calcNode changes curNode, so calcNode(0) reads the current node first and
					// calcNode(moveDir) then steps to the next one.
					startTrn = waypath.wp[waypath.calcNode(0)];
					endTrn = waypath.wp[waypath.calcNode(moveDir)];
					inizioTratto = Time.fixedTime;
				} else {
					endRun(true);
				}
			}
		} else if(altareSimboliUrto){
			// A bump ends the run without fine, which starts the doUrto shake.
			endRun();
		}
	}
	
	/// <summary>
	/// A direction of 0 is ignored. Backward walks ignore collisions, and dragging stays locked
	/// until resetSemafori runs.
	/// </summary>
	public void walk (int wdir){
		if(wdir < 0){
			avoidCollision = true;
		} else if(wdir > 0){
			avoidCollision = false;
		} else {
			return;
		}
		
		noDrag = true;
		mioMovimento.slPlay();
		startTrn = waypath.findNearestNode(trn.position);
		endTrn = waypath.wp[waypath.calcNode(wdir)];
		inizioTratto = Time.fixedTime;
		moveDir = wdir;
	}
	
	public void endRun(bool fine = false){
		// The direction is copied before moveDir is cleared so the report matches the run that
		// just ended.
		tempDir = moveDir;
		moveDir = 0;
		mioMovimento.slStop();
		master.urto.slPlay();
		altareSimboliUrto = false;
		
		if(tempDir == 1){
			master.Arrived(this);
		} else if (tempDir == -1) {
			master.resetButton(this);
			resetSemafori();
		}
		tempDir = 0;
		if(!fine){
			if(startTrn != null && endTrn != null){
				StartCoroutine("doUrto");
			}
		}
	}
	
	/// <summary>
	/// Pushes the piece back along the segment for about 0.1 s and then forward for about the same
	/// time, scaled by deltaTime.
	/// </summary>
	IEnumerator doUrto() {
		idx = 0;
		while(idx <= 0.1f){
			trn.Translate((startTrn.position - endTrn.position) * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			idx += Time.deltaTime;
		}
		idx = 0;
		while(idx <= 0.1f){
			trn.Translate((endTrn.position - startTrn.position) * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			idx += Time.deltaTime;
		}
		StopCoroutine("doUrto");
	}
	
	/// <summary>
	/// Gives the same shake along the wp[0] to wp[notmovepathpoint] direction and then snaps the
	/// piece to wp[0]. notmovepathpoint must be a valid index into wp.
	/// </summary>
	IEnumerator bloccato() {
		idx = 0;
		while(idx <= 0.1f){
			trn.Translate((waypath.wp[0].position - waypath.wp[notmovepathpoint].position) * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			idx += Time.deltaTime;
		}
		idx = 0;
		while(idx <= 0.1f){
			trn.Translate((waypath.wp[notmovepathpoint].position - waypath.wp[0].position) * Time.deltaTime);
			yield return new WaitForEndOfFrame();
			idx += Time.deltaTime;
		}
		trn.position = waypath.wp[0].position;
		// Clearing the flag lets the next drag play the blocked shake again.
		notMoveCalled = false;
		StopCoroutine("bloccato");
	}
	
	void OnTriggerEnter2D(Collider2D other) {
		// Any other enter, such as one during a backward walk or a drag, clears the bump flag.
		if(!avoidCollision && !sC.minigameDrag && other.CompareTag("minigameSpecial")) {
			altareSimboliUrto = true;
		} else {
			altareSimboliUrto = false;
		}
	}
	
	public void OnDrag (DragGesture gesture) {
		if(sC.noInput || noDrag || gC.overlayOps || sC.pinching || gC.guiOps) return;
		//finger index = 0 per il primo dito
		var finger = gesture.Fingers[0];
		if (gesture.Phase == ContinuousGesturePhase.Started) {
			dragFingerIndex = finger.Index;
			// On Started the topmost hit decides which walker the drag belongs to. Later phases
			// only react to the same finger.
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.StartPosition), Vector2.zero);
			if(hit.Length <= 0){
				hitMe = null;
				return;
			}
			hitter = hit [0];
			foreach (RaycastHit2D hitFound in hit) {
				if (hitFound.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
					hitter = hitFound;
				}
			}
			hitMe = hitter.transform.GetComponent<wpWalker>();
			if(hitMe is wpWalker){
				if(hitMe.transform.GetInstanceID() == myinst){
					sC.minigameDrag = true;
				}
			}
		} else if (finger.Index == dragFingerIndex){
			if (gesture.Phase == ContinuousGesturePhase.Updated) {
				if(hitMe is wpWalker){
					if(hitMe.transform.GetInstanceID() == myinst){
						if(notmove){
							if(!notMoveCalled){
								notMoveCalled = true;
								master.blocco.slPlay();
								StartCoroutine("bloccato");
							}
						} else {
							if(oldPos != trn.position){
								trascinamento.slPlay();
							}
							// The piece follows only when the finger is within 2 × the scene and
							// closeup scale of it, so it cannot jump to a far node.
							if(Vector3.Distance(sC.cameraMain.ScreenToWorldPoint(gesture.Position), trn.position) <= (2.0f * sC.currentSceneScaleFactor * sC.clupScale)) {
								oldPos = trn.position;
								trn.position = waypath.findNearestNode(sC.cameraMain.ScreenToWorldPoint(gesture.Position)).position;
							}
						}
						// Keeps the starter from reacting while a piece is being dragged. Ended
						// clears this.
						master.noClick = true;
					}
				}
			} else if (gesture.Phase == ContinuousGesturePhase.Ended) {
				sC.minigameDrag = false;
				// -1 matches no finger, so later phases are ignored until a new drag starts.
				dragFingerIndex = -1;
				master.noClick = false;
			}
		}
	}
	
	public void OnLeaveScene(System.Object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	private void resetSemafori(){
		avoidCollision = false;
		noDrag = false;
		altareSimboliUrto = false;
		notMoveCalled= false;
	}

	private void accendiSemafori(){
		avoidCollision = true;
		noDrag = true;
	}
}
