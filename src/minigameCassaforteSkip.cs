using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using SYLADOR;

public class minigameCassaforteSkip : MonoBehaviour {
	
	// private variable
	minigameCassaforteMaster	master;				// on main object
	int							myinst;
	RaycastHit2D				hitter;				// if we hit something it's stored here
	RaycastHit2D[]				hit;				// if we hit something it's stored here
	minigameCassaforteSkip		hitMe;				// if it's me
	bool						nomore;

	SpriteRenderer	rende;
	
	// useful global methods
	
	void Start()
	{
		// The button must be a direct child of the master object.
		master = transform.parent.GetComponent<minigameCassaforteMaster>();	// on the main container
		rende = GetComponent<SpriteRenderer>();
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
		// sC.noMiniSkip can disable skipping globally.
		if(nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip)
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

		hitMe = hitter.transform.GetComponent<minigameCassaforteSkip>();
		
		if(hitMe is minigameCassaforteSkip && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken, "value") == 1 && GameKeys.Valuei(master.token, "value") == 0)				// is me & this item is the same
		{
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			// An analytics event is logged before the safe is forced complete.
			UnityAnalytics.CustomEvent("MiniCassaforte", new Dictionary<string, object>
			{
    			{ "par", 1 }
			});
			master.completali();
			rende.enabled = true;
			Invoke("clicked", 0.1f);
		}
	}
	
	void clicked()
	{
		// nomore stays true here, so skip fires at most once per scene.
		rende.enabled = false;
	}
	
	// on scene leave: last one better
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
