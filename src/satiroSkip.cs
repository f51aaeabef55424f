/*
 * Provides a one-tap skip for the satyr minigame. While the persistent completion key is 0, the
 * object listens for taps. A tap on itself rotates every satiroPushme in satiri to its matching
 * skipPos entry, one every 0.1 s. If the key is already set at start, or a key event later reports
 * it as 1, each satiro is told to drop its persistent state instead. The handlers attached in
 * Start stay attached until OnLeaveScene removes them.
 */
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections;
using System.Collections.Generic;

public class satiroSkip : MonoBehaviour {
	
	public satiroPushme[] satiri;
	/// <summary>
	/// Target for each satiro, matched by index, so this array needs at least as many entries as
	/// satiri.
	/// </summary>
	public int[] skipPos;

	[HideInInspector]
	public bool gameComplete;

	private int myinst;
	/// <summary>
	/// Loop counter shared by eliminaPersistent and doSkip.
	/// </summary>
	private int idx;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private satiroSkip hitMe;
	/// <summary>
	/// Set on the first accepted tap and never cleared, so the skip fires once per scene load.
	/// </summary>
	private bool nomore;
	private SpriteRenderer rende;
	
	
	private cmlData datoEvent;
	
	void Start(){
		rende = GetComponent<SpriteRenderer>();
		// The sprite stays hidden and only flashes for 0.1 s as tap feedback.
		rende.enabled = false;
		if (checkSingle()){
			myinst = transform.GetInstanceID();
			
			sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture += OnTap;
			
			gC.gControl.AbbandonaScena += OnLeaveScene;
			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
			nomore = false;
			gameComplete = false;
		}
		else {
			eliminaPersistent();
		}
	}
	
	private void OnKeyEventHappened(object source, SYLADOREvent e){
		datoEvent = source as cmlData;
		// The source is read as cmlData; only the completion key reaching 1 stops the listening
		// and clears the satiri.
		if (datoEvent.data_type == "minigame_satiri_completo" && datoEvent.Int("value")==1){
			gameComplete = true;
			CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
			eliminaPersistent();
		}
	}

	private void eliminaPersistent(){
		for (idx=0;idx<satiri.Length;idx++){
			satiri[idx].eliminaPers();
		}
	}
	
	public void OnTap(TapGesture gesture) {
		if (nomore ||
		    gC.overlayOps ||
		    gC.guiOps ||
		    sC.noInput ||
		    sC.noMiniSkip)
			return;
		
		// A zero-direction ray returns every 2D collider under the tap point.
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0)
			return;
		hitter = hit[0];
		// Keeps the collider with the highest sortingOrder; on ties the earliest hit wins, so
		// orders 2, 5, 5 pick the first 5.
		foreach (RaycastHit2D h in hit){
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<satiroSkip>();
		
		if (hitMe is satiroSkip){
			if (hitMe.transform.GetInstanceID() == myinst) {
				// The tap is also refused while satiromancante_trigger is nonzero.
				if (checkBoth()){
					nomore = true;		
					gC.gControl.buttonSound.slPlay(0.9f,1.1f);
					rende.enabled = true;
					UnityAnalytics.CustomEvent("MiniSatiri", new Dictionary<string, object>
					                      {
						{ "par", 1 }
					});
					Invoke("clicked",0.1f);
					StartCoroutine("doSkip");
				}		
			}
		}		
	}
	
	/// <summary>
	/// Rotations start 0.1 s apart, so with four satiri the last one starts 0.3 s after the first.
	/// </summary>
	IEnumerator doSkip(){
		gameComplete = true;
		for (idx = 0; idx < satiri.Length; idx++) {
			satiri[idx].ruotaTo(skipPos[idx]);
			yield return new WaitForSeconds(0.1f);
		}
		StopCoroutine("doSkip");
	}
	
	void clicked(){
		rende.enabled = false;
	}
	
	private bool checkSingle (){
		return SYLADOR.GameKeys.Valuei("minigame_satiri_completo","value") == 0;
	}
	
	private bool checkBoth (){
		return SYLADOR.GameKeys.Valuei("satiromancante_trigger","value") == 0 &&
				SYLADOR.GameKeys.Valuei("minigame_satiri_completo","value") == 0; 
	}
	
	public void OnLeaveScene (object source, SYLADOREvent e) {
		sC.cameraMain
				.GetComponent<TapRecognizer>()
				.OnGesture -= OnTap;
		
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;				
	}
}
