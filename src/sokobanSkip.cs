/*
 * Gives the block puzzle a skip button that follows the reset button's tap handling. When the
 * tap's topmost sprite is this object, it logs a "MiniBlocks" analytics event and asks the master
 * to complete the game at once. Unlike the reset button it does not check master.noclick, so it
 * can act while a reset is running. It is also held off by sC.noMiniSkip.
 */
using UnityEngine;
using System.Collections.Generic;

public class sokobanSkip : MonoBehaviour {
	
	private sokobanMaster master;
	private int myinst;

	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private sokobanSkip hitMe;

	private bool nomore;

	private SpriteRenderer rende;

	void Start () {
		master=transform.parent.GetComponent<sokobanMaster>();
		rende=GetComponent<SpriteRenderer>();
		rende.enabled=false;
		if (SYLADOR.GameKeys.Valuei(master.token, "value") == 0)
		{
			myinst=transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore=false;
		}
	}

	public void OnTap (TapGesture gesture) 
	{

		if (master.completo || nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip) 
			return;

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		
		if (hit.Length == 0)
			return;
		hitter = hit[0];
		foreach (RaycastHit2D hitINFO in hit)
		{
			if (hitINFO.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
			{
				hitter = hitINFO;
			}
		}
		hitMe = hitter.transform.GetComponent<sokobanSkip>();
		if (hitMe is sokobanSkip)
		{
			if (hitMe.transform.GetInstanceID() == myinst)
			{
				// The token is read again because the puzzle may have been solved after this
				// listener subscribed in Start.
				if (SYLADOR.GameKeys.Valuei(master.token, "value") == 0)
				{
					nomore=true;
					gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
					UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniBlocks", new Dictionary<string, object>{{"par", 1}});
					master.gameCompletato();
					rende.enabled=true;
					Invoke("clicked", 0.1f);
				}
			}
		}
	}
	void clicked()
	{
		rende.enabled=false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e) 
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
