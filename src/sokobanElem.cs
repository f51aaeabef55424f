/*
 * Controls one sliding block of a sokoban puzzle owned by the sokobanMaster on its parent. Every
 * block listens to the same camera drag recognizer; each raycasts the drag start itself, and only
 * the block on top moves. On grab the block box-casts in four directions to find the walls, and
 * while dragging it clamps its center between them along its single axis. On release it snaps to
 * the nearest grid cell with a short lerp, and master.noclick blocks other drags until the snap
 * ends. The isKey block completes the puzzle when it snaps at x 3.5 or beyond.
 */
using UnityEngine;
using System.Collections;

public class sokobanElem : MonoBehaviour {
	
	/// <summary>
	/// Box casts use the complement of this mask, hitting every layer except these.
	/// </summary>
	public LayerMask ignoraLayers;
	public bool isVertical;
	public bool isKey;
	
	[HideInInspector]
	public Transform trn;
	
	[HideInInspector]
	public Vector3 orgPos;
	
	
	private sokobanMaster master;
	/// <summary>
	/// Finger that started the drag; -1 after release, so later phases from other fingers are
	/// ignored.
	/// </summary>
	private int dragFingerIndex;
	private int myinst;
	private RaycastHit2D hitter;
	private RaycastHit2D bounder;
	private RaycastHit2D[] hit;
	private sokobanElem hitMe;
	/// <summary>
	/// Wall positions found at grab time as (left x, bottom y, right x, top y) in world space.
	/// </summary>
	private Vector4 limiti;
	/// <summary>
	/// Lowest and highest allowed center as (x1, y1, x2, y2); only one axis differs between the two
	/// points.
	/// </summary>
	private Vector4 limitiCentro;
	private Vector3 offset;
	private Vector3 newPos;
	private Vector3 startPos;
	private Vector3 movePos;
	private Vector3 snapPos;
	private Vector2 tempLimit;
	private Vector2 castDir;
	private int maschera;
	private int ix;
	private int jx;
	/// <summary>
	/// Layer saved while dragging, -1 when nothing is saved.
	/// </summary>
	private int tempLayer;
	private Bounds bound;
	private SpriteRenderer rende;
	/// <summary>
	/// True while resetMe animates, blocking drags.
	/// </summary>
	private bool busy;
	
	/// <summary>
	/// Cell positions in local space, 0.7 apart from -3.5 to 3.5; snap uses them on the block's
	/// moving axis only.
	/// </summary>
	private float[] grid = new float[11]{-3.5f,-2.8f,-2.1f,-1.4f,-0.7f,
		0,0.7f,1.4f,2.1f,2.8f,3.5f};
	
	// Use this for initialization
	void Start () {
		maschera = ~ignoraLayers.value;
		trn = transform;		
		master = trn.parent.GetComponent<sokobanMaster>();
		// Blocks do nothing once the puzzle key is nonzero.
		if (SYLADOR.GameKeys.Valuei(master.token,"value") == 0){
			busy = false;
			if (isKey)
				master.theKey = trn;
			orgPos = trn.localPosition;
			rende = GetComponent<SpriteRenderer>();
			myinst = trn.GetInstanceID();
			sC.cameraMain
				.GetComponent<DragRecognizer>()
				.OnGesture += OnDrag;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;

			tempLayer = -1;
		}
	}
	
	
	public void OnDrag (DragGesture gesture) {
		if (busy || 
			master.completo ||
			master.noclick ||
			!master.enabled ||
			gC.overlayOps || gC.guiOps || 
			sC.noInput
			)
			return;
		
		FingerGestures.Finger f = gesture.Fingers[0];
		
		if (gesture.Phase == ContinuousGesturePhase.Started) {
			dragFingerIndex = f.Index;
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.StartPosition), Vector2.zero);
			hitMe = null;
			if (hit.Length <= 0)
				return;
			hitter = hit[0];
			foreach (RaycastHit2D h in hit){
				if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
					hitter = h;
				}
			}
			hitMe = hitter.transform.GetComponent<sokobanElem>();
			
			if (hitMe is sokobanElem){
				// Only the block whose own raycast picked itself takes the drag; hitMe stays set
				// for the Updated and Ended phases.
				if (hitMe.transform.GetInstanceID() == myinst) {
					tempLayer = this.gameObject.layer;
					// The original layer is kept in tempLayer and restored when the drag ends.
					this.gameObject.layer = 0;
					sC.minigameDrag = true;
					
					master.addMe(this);
					startPos = trn.position;
					movePos = trn.position;
					newPos = trn.position;
					
					master.suonoLoop.slStop();
					master.suonoStart.slPlay();
					
					bound = rende.bounds;
					castDir = Vector2.up;
					// jx runs 0, 2, 4, 6, so four casts go up, right, down and left, each filling
					// one side of limiti.
					for(jx=0;jx<=6;jx+=2){
						bounder = Physics2D.BoxCast(trn.position, bound.size, 0, castDir, Mathf.Infinity, maschera);
						tempLimit = bounder.point;
						if (castDir == Vector2.up){
							limiti = new Vector4(limiti.x, limiti.y, limiti.z, tempLimit.y);
							castDir = Vector2.right;
						}
						else if (castDir == Vector2.right){
							limiti = new Vector4(limiti.x, limiti.y, tempLimit.x, limiti.w);
							castDir = -Vector2.up;
						}
						else if (castDir == -Vector2.up){
							limiti = new Vector4(limiti.x, tempLimit.y, limiti.z, limiti.w);
							castDir = -Vector2.right;
						}
						else if (castDir == -Vector2.right){
							limiti = new Vector4(tempLimit.x, limiti.y, limiti.z, limiti.w);
							castDir = Vector2.zero;
						}
					}
					// Expand adds 0.1 to the size, so each extent grows by 0.05.
					bound.Expand(0.1f);
					if (!isVertical){
						// Example with a horizontal block, walls at -2.1 and 2.1, extents.x 0.7
						// after expansion and griSize 0.05: the center may move between -1.35 and
						// 1.35.
						limitiCentro = new Vector4(limiti.x + bound.extents.x + master.griSize, trn.position.y,
													limiti.z - bound.extents.x - master.griSize, trn.position.y);
					}
					else {
						limitiCentro = new Vector4(trn.position.x, limiti.y + bound.extents.y + master.griSize,
													trn.position.x, limiti.w - bound.extents.y - master.griSize);
					}
					// Keeps the grab point under the finger instead of jumping the center to it.
					offset = trn.position - sC.cameraMain.ScreenToWorldPoint(gesture.Position);				
				}
			}
		}
		
		else if (f.Index == dragFingerIndex &&
		         hitMe is sokobanElem) {
			if (hitMe.transform.GetInstanceID() == myinst) {
				if (gesture.Phase == ContinuousGesturePhase.Updated) {
					// The loop sound plays while the finger moves and stops when it holds still.
					if (gesture.DeltaMove.sqrMagnitude != 0)
					{
						if (!master.suonoLoop.isPlaying)
							master.suonoLoop.slPlay(0.9f,1.1f);
					}
					else
						master.suonoLoop.slStop();
					// Update object position to finger position
					movePos = offset + sC.cameraMain.ScreenToWorldPoint(gesture.Position);
					// The axis the block does not slide on is pinned to its grab position.
					newPos = new Vector3(isVertical?startPos.x:movePos.x, !isVertical?startPos.y:movePos.y, movePos.z);
					DebugExtension.DebugCylinder(
										new Vector2(limiti.x, limiti.w),
										new Vector2(limiti.z, limiti.w),
										Color.red, 0.01f, 0.0f, true);
					DebugExtension.DebugCylinder(
										new Vector2(limiti.z, limiti.w),
										new Vector2(limiti.z, limiti.y),
										Color.red, 0.01f, 0.0f, true);
					DebugExtension.DebugCylinder(
										new Vector2(limiti.z, limiti.y),
										new Vector2(limiti.x, limiti.y),
										Color.red, 0.01f, 0.0f, true);
					DebugExtension.DebugCylinder(
										new Vector2(limiti.x, limiti.y),
										new Vector2(limiti.x, limiti.w),
										Color.red, 0.01f, 0.0f, true);
					DebugExtension.DebugPoint(
										new Vector2(limitiCentro.x, limitiCentro.y),
										Color.green, 1.0f, 0.0f, true);
					DebugExtension.DebugPoint(
										new Vector2(limitiCentro.z, limitiCentro.w),
										Color.green, 1.0f, 0.0f, true);
					trn.position = new Vector3(Mathf.Clamp(newPos.x,limitiCentro.x, limitiCentro.z),
												Mathf.Clamp(newPos.y,limitiCentro.y, limitiCentro.w),
												newPos.z);
				}
				else if (gesture.Phase == ContinuousGesturePhase.Ended) {
					master.suonoLoop.slStop();
					// Snaps from the local position, matching the local-space grid.
					snap(trn.localPosition);
					sC.minigameDrag = false;
					dragFingerIndex = -1;
					if (tempLayer != -1){
						this.gameObject.layer = tempLayer;
						tempLayer = -1;
					}
				}
			}
		}
	}

	private void snap(Vector3 val){
		// noclick stays set until doSnap ends, and stays set for good if the puzzle completes.
		master.noclick = true;
		master.suonoLoop.slPlay();
		int idx=0; float minor = 1000;
		for (int i=0;i<grid.Length;i++){
			Vector3 tempGrid = new Vector3(isVertical?val.x:grid[i],
				 							isVertical?grid[i]:val.y,
				  							val.z);
			float distance = Vector3.Distance(val, tempGrid);
			// Using <= sends a tie to the later cell; example: x 1.0 is 0.3 from 0.7 and 0.4 from
			// 1.4, so it snaps to 0.7.
			if (distance <= minor){
				minor = distance;
				idx = i;
			}
		}
		snapPos = new Vector3(isVertical?val.x:grid[idx],
				 				isVertical?grid[idx]:val.y,
				  				val.z);
		StartCoroutine("doSnap");
	}
	
	IEnumerator doSnap(){		
		Vector3 aPos = trn.localPosition;
		// The key block at the last column slides past its grid cell out to 5.6 instead.
		if (isKey && aPos.x>=3.5f){
			snapPos = new Vector3(5.6f,aPos.y,aPos.z);
			master.completo=true;
		}
		// f advances by 8 times the frame time, so the slide lasts about 1/8 s; at 60 fps that is
		// about 8 frames.
		for ( float f=0.0f; f<=1.0f;f+=Time.deltaTime*8){
			trn.localPosition = Vector3.Lerp(aPos, snapPos, f);
			yield return new WaitForEndOfFrame();
		}
		master.suonoEnd.slPlay();
		// Sets the exact target, since the loop stops before f reaches 1.
		trn.localPosition = snapPos;
		StopCoroutine("doSnap");
		if (master.completo){
			master.gameCompletato();
		}
		else {
			master.noclick = false;
		}
	}
	
	public void resetMe(){
		busy=true;
		StartCoroutine("doResetMe");
	}
	
	/// <summary>
	/// Lerps back to orgPos at the same speed as doSnap; busy is cleared only after arrival.
	/// </summary>
	IEnumerator doResetMe(){
		Vector3 aPos = trn.localPosition;
		for ( float f=0.0f; f<=1.0f;f+=Time.deltaTime*8){
			trn.localPosition = Vector3.Lerp(aPos, orgPos, f);
			yield return new WaitForEndOfFrame();
		}
		// Skipped while the end sound is already playing, so overlapping resets do not restart the
		// clip.
		if (!master.suonoEnd.isPlaying)
			master.suonoEnd.slPlay();
		trn.localPosition = orgPos;
		busy = false;
		StopCoroutine("doResetMe");
	}
	
	private void calculateCorners(){
		bound = rende.bounds;
	}
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		sC.cameraMain
				.GetComponent<DragRecognizer>()
				.OnGesture -= OnDrag;
		gC.gControl.AbbandonaScena -= OnLeaveScene;

	}
}
