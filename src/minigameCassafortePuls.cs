/*
 * One dial of a safe-cracking minigame: a tap turns its numbered wheel one step, with the value
 * cycling 1 to 12, and a drag along one axis past a threshold commits the current value as the
 * next of three digits. Start registers the dial with the master two parents up and subscribes the
 * tap and drag handlers, but only while the master's token value is 0. On release, doBackPos
 * slides the dial back; if the drag committed, Immissione then records the digit and, after three
 * digits, either clears the entry or calls gameComplete. The shared busy flag blocks input while
 * these coroutines run, and each commit reverses the turning direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYLADOR;

public class minigameCassafortePuls : MonoBehaviour {
	
	// private variable
	minigameCassaforteMaster	master;				// on main object
	Transform					trn;				// my cached Transform
	
	public Transform	escurz, numeri, confine;
	public GameObject	statoLock, statoOpen;
	/// <summary>
	/// Indicators lit in order as digits are entered; condizione walks all of them, so every slot
	/// must be assigned.
	/// </summary>
	public GameObject[]	statoStep	= new GameObject[3];
	/// <summary>
	/// Compared index by index with the entered digits once three have been entered.
	/// </summary>
	public int[]		soluzione	= new int[3];
	/// <summary>
	/// True locks x so the dial slides on y; false locks y so it slides on x.
	/// </summary>
	public bool			isVertical;

	int					ix;
	int					dragFingerIndex;							// Index of the finger that performed the drag
	int					myinst;
	/// <summary>
	/// Current wheel value, kept between 1 and 12 by Ruota; 12 at start and after Resetta.
	/// </summary>
	int					valore;										// valore della rotella
	/// <summary>
	/// Either 1 or -1: the step Ruota adds to valore and the sign of its 30-degree turn.
	/// </summary>
	float				verso		= 1f;
	/// <summary>
	/// Digits committed so far; cleared on a wrong entry, on completion and by Resetta.
	/// </summary>
	List<int>			immesso		= new List<int>();
	RaycastHit2D		hitter;										// if we hit something it's stored here
	RaycastHit2D[]		hit;										// if we hit something it's stored here
	minigameCassafortePuls	hitMe;									// if it's me
	Vector3				offset;										// Vector from the 3D position of the object to the nearest point on the ray going from the screen position of the drag gesture to the object. 
	Vector3				newPos;										// worker var
	Vector3				startPos, movePos;							// startPos is initial pos, movePos is with offset
	/// <summary>
	/// Set for the whole drag so that OnTap ignores taps while this dial is being dragged.
	/// </summary>
	bool				noTap;										// navigation barrier
	bool				busy, commit;								// busy is moving, commit is ok it's valid
	bool				completato;
	bool				nomore;
	float				jx;											// generic counter
	/// <summary>
	/// Target wheel angle in degrees, moved 30 per step and never wrapped, so it can pass 360 or go
	/// negative.
	/// </summary>
	float				angolo;										// rotation circle counter
	float				aAngolo;									// worker angle
	
	// useful global methods

	void Start()
	{
		trn = transform;
		master = trn.parent.parent.GetComponent<minigameCassaforteMaster>();										// on the main container
		
		// A token value other than 0 means the safe is already open: no handlers are attached and
		// the dial stays inert.
		if(GameKeys.Valuei(master.token, "value") == 0)
		{
			nomore = false;
			immesso.Clear();
			valore = 12;
			angolo = 0f;
			noTap = false;
			myinst = trn.GetInstanceID();																			// unique number
			condizione(0);
			master.addMe(this);
			
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;											// tap under input
			sC.cameraMain.GetComponent<DragRecognizer>().OnGesture += OnDrag;										// drag under input
			gC.gControl.AbbandonaScena += OnLeaveScene;																// ombrello
		}
	}
	
	
	public void gameComplete()
	{
		master.suonoStart.slPlay();
		immesso.Clear();
		condizione(4);
		nomore = true;
		master.completed(this);
	}
	
	/// <summary>
	/// Drives the indicators: 0 shows the lock with no steps, 4 shows the open state, and 1 to 3
	/// light that many steps; values above 4 are ignored.
	/// </summary>
	void condizione(int val)
	{
		if(val > 4)
			return;
		
		switch(val)
		{
			case 0:
				statoLock.SetActive(true);
				statoOpen.SetActive(false);
				for(ix = 0; ix < statoStep.Length; ix++)
					statoStep[ix].SetActive(false);
			break;
			
			case 4:
				statoLock.SetActive(false);
				statoOpen.SetActive(true);
				for(ix = 0; ix < statoStep.Length; ix++)
					statoStep[ix].SetActive(false);
			break;
			
			default:
				statoLock.SetActive(true);
				statoOpen.SetActive(false);
				for(ix = 0; ix < statoStep.Length; ix++)
				{
					// With val 2, slots 0 and 1 are lit and slot 2 is off.
					if(ix <= val - 1)
						statoStep[ix].SetActive(true);
					else
						statoStep[ix].SetActive(false);
				}
			break;
		}
	}
	
	public void OnDrag(DragGesture gesture)
	{
		if(nomore || busy || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput)
			return;
		
		FingerGestures.Finger	finger = gesture.Fingers[0];
		
		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
			// store the finger id for the next updates
			dragFingerIndex = finger.Index;												// internal array pos
			
			// are we hitting something?
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.StartPosition), Vector2.zero);
			hitMe = null;
			if(hit.Length > 0)
			{
				hitter = hit[0];
				foreach(RaycastHit2D obj in hit)
				{
					// Keeps the hit with the highest sortingOrder so that only the topmost sprite
					// takes the input; on ties the earlier hit wins.
					if(obj.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
						hitter = obj;
				}
				
				hitMe = hitter.transform.GetComponent<minigameCassafortePuls>();
				
				// Starts a drag only if the topmost object is this dial and the master's
				// setupToken value is 1.
				if(hitMe is minigameCassafortePuls && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken, "value") == 1)		// is me & this item is the same
				{
					sC.minigameDrag = true;	
					noTap = true;
					startPos = trn.position;
					movePos = trn.position;
					newPos = trn.position;
					master.suonoLoop.slStop();
					master.suonoStart.slPlay();
					// Keeps the grab offset so the dial does not jump to sit under the finger.
					offset = trn.position - sC.cameraMain.ScreenToWorldPoint(gesture.Position);
				}
			}
		}
		else if(finger.Index == dragFingerIndex && hitMe is minigameCassafortePuls && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken, "value") == 1)		// is me & this item is the same
		{
			if (gesture.Phase == ContinuousGesturePhase.Updated)
			{
				// The loop sound plays only while the finger is actually moving.
				if(gesture.DeltaMove.sqrMagnitude != 0)
				{
					if(!master.suonoLoop.isPlaying)
						master.suonoLoop.slPlay(0.9f, 1.1f);
				}
				else
					master.suonoLoop.slStop();
				
				movePos = offset + sC.cameraMain.ScreenToWorldPoint(gesture.Position);
				// The locked axis stays at the start position, so the dial moves along one axis
				// only.
				newPos = new Vector3(isVertical	? startPos.x : movePos.x,
				                     !isVertical	? startPos.y : movePos.y,
				                     movePos.z);
				
				// Each axis is clamped with startPos as the lower bound and escurz as the upper
				// bound.
				trn.position = new Vector3(Mathf.Clamp(newPos.x, startPos.x, escurz.position.x),
				                           Mathf.Clamp(newPos.y, startPos.y, escurz.position.y),
				                           newPos.z);
			}
			else if(gesture.Phase == ContinuousGesturePhase.Ended)
			{
				master.suonoLoop.slStop();
				commit = false;
				// The drag commits only if the dial got at least as far from its start as the
				// confine marker is.
				if(Vector3.Distance(startPos, trn.position) >= Vector3.Distance(startPos, confine.position))
					commit = true;
					
				// Always returns the dial to its start first; the digit is recorded only after
				// that slide.
				StartCoroutine("doBackPos");
				
				sC.minigameDrag = false;
				dragFingerIndex = -1;
				noTap = false;
			}
		}
	}
	
	IEnumerator Immissione()
	{
		busy = true;
		immesso.Add(valore);
		master.suonoStart.slPlay();
		condizione(immesso.Count);
		
		// Only the third digit triggers the check; earlier digits just light their indicator.
		if(immesso.Count == 3)
		{
			completato = true;
			for(ix = 0; ix < 3; ix++)
			{
				if(immesso[ix] != soluzione[ix])
				{
					completato = false;
					break;
				}
			}
			// The half-second pause leaves the third indicator visible before the entry is cleared
			// or the safe opens.
			yield return new WaitForSeconds(0.5f);
			if(!completato)
			{
				master.suonoStart.slPlay();
				immesso.Clear();
				condizione(0);
			}
			else
			{
				gameComplete();
			}
		}
		
		busy			= false;
		// Runs after every committed digit, right or wrong, so the next digit is dialled in the
		// opposite direction.
		verso			= -1f * verso;
		dragFingerIndex	= -1;
		StopCoroutine("Immissione");
	}

	IEnumerator doBackPos()
	{
		busy = true;
		Vector3 cuPos = trn.position;
		
		// jx grows by deltaTime times 8, so the slide lasts about an eighth of a second; the
		// assignment after the loop lands the dial exactly on startPos.
		for(jx = 0f; jx <= 1f; jx += Time.deltaTime * 8f)
		{
			trn.position = Vector3.Lerp(cuPos, startPos, jx);
			yield return new WaitForEndOfFrame();
		}
		trn.position = startPos;
		
		busy = false;
		
		if(commit)
			StartCoroutine("Immissione");
		else
			master.suonoBad.slPlay();
		
		dragFingerIndex	= -1;
		StopCoroutine("doBackPos");
	}
	
	public void OnTap(TapGesture gesture)
	{
		if(nomore || noTap || busy || gC.overlayOps || gC.guiOps || sC.noInput)
			return;
		
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length == 0)
			return;
		hitter = hit[0];
		foreach(RaycastHit2D obj in hit)
		{
			if(obj.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
				hitter = obj;
		}

		hitMe = hitter.transform.GetComponent<minigameCassafortePuls>();
		
		if(hitMe is minigameCassafortePuls && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken, "value") == 1)				// is me & this item is the same
		{
			dragFingerIndex = -1;
			Ruota();
		}

	}
	
	
	void Ruota()
	{
		busy = true;
		dragFingerIndex = -1;
		
		// Wraps the value: 12 with verso 1 becomes 13 and then 1, and 1 with verso -1 becomes 0
		// and then 12.
		valore += (int)verso;
		if(valore > 12)
			valore = 1;
		else if(valore < 1)
			valore = 12;
		
		master.suonoLoop.slPlay();
		angolo += verso * 30f;
		StartCoroutine("doRuota");
	}
	
	/// <summary>
	/// Restores the starting state (value 12, clockwise direction, no digits) and animates the
	/// wheel back to angle 0.
	/// </summary>
	public void Resetta()
	{
		busy = true;
		master.suonoStart.slPlay();
		verso = 1f;
		valore = 12;
		angolo = 0f;
		immesso.Clear();
		condizione(0);
		dragFingerIndex = -1;
		StartCoroutine("doRuota");
	}
	
	IEnumerator doRuota()
	{
		dragFingerIndex = -1;
		
		aAngolo = numeri.eulerAngles.z;
		// The largest step per frame grows with jx, and the loop ends once jx passes 2, after
		// about 0.4 seconds; the wheel rotation is then set to exactly angolo.
		for(jx = 0f; jx <= 2f; jx += Time.deltaTime * 5f)
		{
			numeri.eulerAngles = new Vector3(0f, 0f, Mathf.MoveTowardsAngle(numeri.eulerAngles.z, angolo, jx));
			yield return new WaitForEndOfFrame();
		}
		
		master.suonoLoop.slStop();
		master.suonoStart.slPlay();
		numeri.rotation = Quaternion.AngleAxis(angolo, Vector3.forward);
		busy = false;
		dragFingerIndex	= -1;
		StopCoroutine("doRuota");
	}
	
	// on scene leave: last one better
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		// Removes the same handlers that Start added, so a dial that left the scene receives no
		// more gestures.
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		sC.cameraMain.GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
