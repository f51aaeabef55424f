/*
 * A configurable tap button. When it is the topmost sprite under a tap, its token value is 0 and
 * the optional tokenCheck matches, it flashes its sprite for 0.1 seconds and sends an analytics
 * event if one is named. After ritardo seconds it writes every nome/campo/valore triple into
 * GameKeys and sets token to 1, either before or after those writes depending on before. Handlers
 * are subscribed only if token is 0 in Start, and ripetibile decides whether taps are accepted
 * again after the flash.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;
using SYLADOR;

public class minigameGenericButton : MonoBehaviour {
	
	// private variable
	public bool				setToken;
	public bool				before;
	public string			token;				// on main object
	public string			tokenCheck;
	public int				tokenCheckVal;
	public float			ritardo;			// delay esecution
	/// <summary>
	/// Parallel to campo and valore: entry i writes valore[i] into field campo[i] of key nome[i],
	/// so both arrays need at least as many entries as this one.
	/// </summary>
	public string[]			nome;				// var name
	public string[]			campo;				// key
	public string[]			valore;				// value
	
	int						myinst;
	RaycastHit2D			hitter;				// if we hit something it's stored here
	RaycastHit2D[]			hit;				// if we hit something it's stored here
	minigameGenericButton		hitMe;			// if it's me
	bool					nomore;

	SpriteRenderer			rende;
	
	/// <summary>
	/// An empty name sends no analytics event.
	/// </summary>
	public string analEventName = string.Empty;
	public bool ripetibile = true;
	
	// useful global methods
	
	void Start()
	{
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		
		if(GameKeys.Valuei(token, "value") == 0)
		{
			myinst = transform.GetInstanceID();																			// unique number
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;												// tap under input
			gC.gControl.AbbandonaScena += OnLeaveScene;																	// ombrello
			nomore = false;
		}
	}
	
	void esecuzione()
	{
		// The setToken writes also check that token is still 0, so a button that has already
		// completed does not write it again.
		if(setToken && before && GameKeys.Valuei(token, "value") == 0)
			GameKeys.Seti(token, 1, "value");
		for(int i = 0; i < nome.Length; i++)
			GameKeys.Set(nome[i], valore[i], campo[i]);
		if(setToken && !before && GameKeys.Valuei(token, "value") == 0)
			GameKeys.Seti(token, 1, "value");
		
		CancelInvoke("esecuzione");
	}
	
	public void OnTap(TapGesture gesture)
	{
		if(nomore || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip)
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

		hitMe = hitter.transform.GetComponent<minigameGenericButton>();
		
		
		// Once esecuzione has set token to 1, this check fails, so even a repeatable button stops
		// acting.
		if(hitMe is minigameGenericButton && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(token, "value") == 0 && checkTokenCheck())				// is me & this item is the same
		{
			nomore = true;
			gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
			rende.enabled = true;
			if(analEventName != string.Empty)
			{
				UnityAnalytics.CustomEvent(analEventName, new Dictionary<string, object>
				{
    				{ "par", 1 }
				});
			}
			Invoke("esecuzione", ritardo);
			Invoke("clicked", 0.1f);
		}
	}
	
	void clicked()
	{
		rende.enabled = false;
		if(ripetibile)
			nomore = false;
	}
	
	/// <summary>
	/// An empty tokenCheck always passes; otherwise the check passes only when that key's value
	/// equals tokenCheckVal.
	/// </summary>
	bool checkTokenCheck()
	{
		if(tokenCheck == string.Empty)
			return true;
		
		if(GameKeys.Valuei(tokenCheck, "value") == tokenCheckVal)
			return true;
		
		return false;
	}
	
	// on scene leave: last one better
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
