using UnityEngine;
using SYLADOR;

public class minigameCassaforteReset : MonoBehaviour {
	
	// private variable
	minigameCassaforteMaster	master;				// on main object
	int							myinst;
	RaycastHit2D				hitter;				// if we hit something it's stored here
	RaycastHit2D[]				hit;				// if we hit something it's stored here
	minigameCassaforteReset		hitMe;				// if it's me
	bool						nomore;

	SpriteRenderer	rende;
	
	// useful global methods
	
	void Start()
	{
		// Unlike the dial, this button sits directly under the master object.
		master = transform.parent.GetComponent<minigameCassaforteMaster>();	// on the main container
		rende = GetComponent<SpriteRenderer>();
		// The sprite is only a pressed highlight, shown for 0.1 s after a valid tap.
		rende.enabled = false;
		
		if(GameKeys.Valuei(master.token, "value") == 0)
		{
			myinst = transform.GetInstanceID();																			// unique number
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;												// tap under input
			gC.gControl.AbbandonaScena += OnLeaveScene;																	// ombrello
			nomore = false;
		}
	}
	
	
	public void OnTap(TapGesture gesture)
	{
		if(nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput)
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

		hitMe = hitter.transform.GetComponent<minigameCassaforteReset>();
		
		// Tapping resets the dial only during setup (setup token 1) and while the safe is
		// unsolved.
		if(hitMe is minigameCassaforteReset && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken, "value") == 1 && GameKeys.Valuei(master.token, "value") == 0)				// is me & this item is the same
		{
			// Blocks repeat taps until clicked re-enables input.
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			master.resettali();
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
	}
	
	void clicked()
	{
		nomore = false;
		rende.enabled = false;
	}
	
	// on scene leave: last one better
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
