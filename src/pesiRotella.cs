/*
 * Runs a balance-scale puzzle that a tap switches between two states. Locked: the scale is raised,
 * every body is kinematic, the hinge joints are destroyed and the cups can be dragged. Unlocked:
 * the object turns 90 degrees, the joints are enabled, each weight gets a mass from the game keys
 * and physics runs. Start copies the joint settings into hngBodiesTemp so that doLockme can build
 * new joints after lockme destroys the old ones. Half a second after unlocking, checkSolution
 * checks the cup order and marks the game solved. The fields i and idx are shared loop counters
 * across methods and coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using SYLADOR;

using UnityEngine;

public class pesiRotella : MonoBehaviour {
	
	/// <summary>
	/// Holds copies of HingeJoint2D settings, so a joint can be rebuilt after Destroy removes the
	/// component.
	/// </summary>
	public class hngStore {
		public Rigidbody2D connectedBody;
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public JointAngleLimits2D limits;
		public bool collideConnected;
		public bool useLimits;
		public Vector2 localPosition;
	}

	public AudioSource suono;

	public string gameToken;
	
	public string setupToken;

	public Transform libraTrn;
	public Transform masterParent;

	/// <summary>
	/// The x value is libraTrn's local Y when unlocked; the y value is its local Y when locked.
	/// </summary>
	public Vector2 minmax;

	/// <summary>
	/// Sets the animation progress per fixed step; unlocking uses double. With fixedDeltaTime 0.02
	/// and lockSpeed 4, locking steps by 0.08 (13 frames) and unlocking by 0.16 (7 frames).
	/// </summary>
	public float lockSpeed = 4.0f;

	public float tempoCheck = 1.5f;
	
	/// <summary>
	/// Entries 1 and 2 are the bodies that cups are parented to on unlock; entries from index 3 on
	/// are the weights.
	/// </summary>
	public List<Rigidbody2D> rgdBodies;
	public List<HingeJoint2D> hngBodies;
	/// <summary>
	/// Indexed by each cup's psz value, so position k of a cup maps to rgdBodies[3 + k].
	/// </summary>
	[HideInInspector] public List<Rigidbody2D> rgdPesi = new List<Rigidbody2D>();
	/// <summary>
	/// doLockme reads these by rgdBodies index, so there must be one entry per rigidbody, in the
	/// same order.
	/// </summary>
	public List<hngStore> hngBodiesTemp = new List<hngStore>();
	public List<ente> Calici;


	/// <summary>
	/// OnTap compares this with the hit object's ID, so only the instance that was tapped reacts.
	/// </summary>
	int myinst;
	
	List<float> rotstart = new List<float>();
	
	int i;

	float idx;

	bool noclick;
	
	bool isLock;
	
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	
	pesiRotella hitMe;
	
	Transform trn;

	// roba temporanea
	hngStore hngStoreTemp;
	HingeJoint2D hngTemp;




	void Start () {
		// Setup and event wiring run only while the puzzle is unsolved; a solved puzzle stays
		// inert.
		if (GameKeys.Valuei(gameToken, "value") == 0) {
			myinst = transform.GetInstanceID();
			
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		
			trn = transform;
			noclick = false;
			isLock = true;
		
			// Copies the joint settings before any lock can destroy the joints.
			hngBodies.ForEach( obj => {
				            	hngStoreTemp = new hngStore();
				            	hngStoreTemp.connectedBody = obj.connectedBody;
				            	hngStoreTemp.collideConnected = obj.collideConnected;
				            	hngStoreTemp.anchor = obj.anchor;
				            	hngStoreTemp.connectedAnchor = obj.connectedAnchor;
				            	hngStoreTemp.useLimits = obj.useLimits;
				            	hngStoreTemp.limits = obj.limits;
								hngBodiesTemp.Add(hngStoreTemp);
				            });
	
			for (i = 3; i < rgdBodies.Count; i++) {
				rgdPesi.Add( rgdBodies[i] );
			}
			
			setDefaultConf();
		}
		
	}
	
	/// <summary>
	/// Resets every cup's current position (psz) to its default (pszd).
	/// </summary>
	public void setDefaultConf () {
		for (i = 0; i < Calici.Count; i++) {
			string tk = "pesocalice_" + i;
			GameKeys.Seti(tk, GameKeys.Valuei(tk, "pszd"), "psz");
		}
		
	}
	
	
	/// <summary>
	/// Cups 0 to Count-3 must sit at their own index; the last two may hold either of the last two
	/// positions. With 5 cups, cups 0-2 need psz 0, 1 and 2, and cups 3 and 4 each need 3 or 4.
	/// </summary>
	void checkSolution () {
		
		CancelInvoke("checkSolution");
		
		bool risolto = true;
		
		for (i = 0; i < Calici.Count; i++) {
			string tk = "pesocalice_" + i;
			if(i < Calici.Count - 2) {
				
				if (GameKeys.Valuei(tk, "psz") != i) {
					risolto = false;
					break;
				}
			}
			
			else {
				if (GameKeys.Valuei(tk, "psz") != (Calici.Count - 2) && GameKeys.Valuei(tk, "psz") != (Calici.Count - 1)) {
					risolto = false;
					break;
				}
			}
			
		}
		
		if (risolto) {
			gameCompletato();
		}
		
	}
	
	/// <summary>
	/// Setting gameToken to 1 makes OnTap ignore taps and makes Start skip setup.
	/// </summary>
	public void gameCompletato () {
		StopAllCoroutines();
		GameKeys.Seti(gameToken, 1, "value");
	}
	
	public void popUpOutBegin () {
		if (trn == null) {
			return;
		}
		lockme();
	}
	
	public void OnTap(TapGesture gesture) {
		
		// Taps are ignored before setup, after solving, during an animation, or while an overlay,
		// the GUI or the input block is active.
		if (GameKeys.Valuei(setupToken, "value") == 0 || GameKeys.Valuei(gameToken, "value") == 1 || noclick || gC.overlayOps || sC.noInput || gC.guiOps) {
			return;
		}
		
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint( gesture.Position ), Vector2.zero);
		
		if (hit.Length == 0) {
			return;
		}
		
		// Keeps the hit with the highest sortingOrder; on a tie the earlier hit stays.
		hitter = hit[0];
		
		foreach ( RaycastHit2D colpito in hit ) {
			if (colpito.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = colpito;
			}
		}
		
		hitMe = hitter.transform.GetComponent<pesiRotella>();
		if (hitMe is pesiRotella && hitMe.transform.GetInstanceID() == myinst) {
			
			// Stays set until the coroutine finishes, which blocks taps during the animation.
			noclick = true;
			
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			
			if (isLock) {
				unlockme();
			}
			else {
				lockme();
			}
		}
	}
	
	void unlockme () {
		StartCoroutine("doUnlockme");
	}
	
	IEnumerator doUnlockme () {
		
		if (suono != null) {
			if (!suono.isPlaying) {
				suono.slPlay();
			}
		}
		
		for (idx = 0.0f; idx <= 1.0f; idx += Time.fixedDeltaTime * lockSpeed * 2) {
			
			libraTrn.localPosition = new Vector3(0, Mathf.Lerp(minmax.y, minmax.x, idx), 0);
			trn.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(0, 90, idx));
			yield return new WaitForEndOfFrame();
		}
		
		// Sets the end values directly, because the loop can stop before idx reaches 1.
		libraTrn.localPosition = new Vector3(0, minmax.x, 0);
		trn.localEulerAngles = new Vector3(0, 0, 90);
		
		yield return new WaitForEndOfFrame();
		
		// Handles five cups: the position of cup n picks a weight body, and that body gets the
		// cup's pso mass.
		for (i = 0; i < 5; i++) {
			rgdPesi[GameKeys.Valuei("pesocalice_" + i, "psz")].mass = GameKeys.Valuef("pesocalice_" + i, "pso");
		}
		
		hngBodies.ForEach( obj => {
				obj.enabled = true;
			});
		rgdBodies.ForEach( obj => {
							// Velocities are cleared before the bodies turn dynamic, so leftover
							// motion is not carried over.
							obj.velocity = Vector3.zero;
							obj.angularVelocity = 0;
							obj.isKinematic = false;
						});
		Calici.ForEach( obj => {
						obj.draggable = false;
						
						// Cups left of this transform hang from rgdBodies[1], the others from
						// rgdBodies[2].
						if (obj.transform.localPosition.x < trn.localPosition.x) {
							obj.transform.parent = rgdBodies[1].transform;
						}
						else {
							obj.transform.parent = rgdBodies[2].transform;
						}
					});
		isLock = false;
		
		noclick = false;
		
		sC.minigameDrag = true;
		
		Invoke("checkSolution", .5f);
		
		StopCoroutine("doUnlockme");
		
	}
	
	/// <summary>
	/// Freezes the bodies and destroys the joints; the list is cleared so doLockme fills it with
	/// the new joints.
	/// </summary>
	void lockme () {
		
		StopAllCoroutines();
		
		rgdBodies.ForEach( obj => {
						obj.isKinematic = true;
					});
		hngBodies.ForEach ( obj => {
							obj.enabled = false;
							Destroy(obj);
						});
		hngBodies.Clear();
		
		StartCoroutine("doLockme");
	}
	
	
	IEnumerator doLockme () {
		
		// The starting angles are captured once so every frame interpolates from the same values.
		float rStart = trn.localEulerAngles.z;
		rotstart.Clear();
		
		for (i = 0;i < rgdBodies.Count; i++) {
			rotstart.Add(rgdBodies[i].transform.localEulerAngles.z);
		}
		
		
		if (suono != null) {
			if (!suono.isPlaying) {
				suono.slPlay();
			}
		}
		
		for (idx = 0.0f; idx <= 1.0f; idx += Time.fixedDeltaTime * lockSpeed) {
			
			libraTrn.localPosition = new Vector3(0, Mathf.Lerp(minmax.x, minmax.y, idx), 0);
			trn.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(rStart, 0, idx));
			
			for (i = 0;i < rgdBodies.Count; i++) {
				// LerpAngle takes the short way round, so 350 goes to 0 through +10 rather than
				// back through 350 degrees.
				rgdBodies[i].transform.localEulerAngles = new Vector3(0, 0, Mathf.LerpAngle(rotstart[i], 0, idx));
			}
			
			yield return new WaitForEndOfFrame();
		}
		
		libraTrn.localPosition = new Vector3(0, minmax.y, 0);
		trn.localEulerAngles = new Vector3(0, 0, 0);
		
		for (i = 0;i < rgdBodies.Count; i++) {
			rgdBodies[i].transform.localEulerAngles = new Vector3(0, 0, 0);
		}
		
		yield return new WaitForEndOfFrame();
		
		
		rgdBodies.ForEach( obj => {
						obj.transform.rotation = Quaternion.identity;
					});
		
		
		// New joints start disabled and are enabled on the next unlock. Only the first three get
		// limits, whatever useLimits was stored.
		for (i = 0;i < rgdBodies.Count; i++) {
			hngTemp = rgdBodies[i].gameObject.AddComponent<HingeJoint2D>();
			hngTemp.enabled = false;
			
			hngTemp.connectedBody = hngBodiesTemp[i].connectedBody;
			hngTemp.collideConnected = hngBodiesTemp[i].collideConnected;
			hngTemp.anchor = hngBodiesTemp[i].anchor;
			hngTemp.connectedAnchor = hngBodiesTemp[i].connectedAnchor;
			hngTemp.useLimits = i <= 2;
			hngTemp.limits = hngBodiesTemp[i].limits;
			
			hngBodies.Add(hngTemp);
			
		}
		
		// Cups go back under the scale and become draggable.
		Calici.ForEach( obj => {
			obj.draggable = true;
			obj.transform.parent = libraTrn;
		});
		
		
		isLock = true;
		
		noclick = false;
		
		sC.minigameDrag = false;
		
		StopCoroutine("doLockme");
	}
	
	
	/// <summary>
	/// Removes the handlers added in Start and stops any running animation.
	/// </summary>
	public void OnLeaveScene(object source, SYLADOREvent e) {
		
		StopAllCoroutines();
		
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		
	}
}
