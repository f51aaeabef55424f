/*
 * Adds a skip button to the tunnel tile puzzle, with the same tap handling as the block puzzle's
 * skip button but reading the tile master's two tokens. It listens only while tokenGameCompleto
 * reads 0. On a tap whose topmost sprite is this object, it logs a "MiniTunnelTiles" event, asks
 * the master to move all tiles home and shows the sprite for 0.1 s.
 */
using UnityEngine;
using System.Collections.Generic;

public class tunnelCheckSkip : MonoBehaviour {
	
	private tunnelCheckTile master;
	private int myinst;

	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private tunnelCheckSkip hitMe;

	private bool nomore;

	private SpriteRenderer rende;

	void Start () {
		master=transform.parent.GetComponent<tunnelCheckTile>();
		rende=GetComponent<SpriteRenderer>();
		rende.enabled=false;
		if (SYLADOR.GameKeys.Valuei(master.tokenGameCompleto, "value") == 0)
		{
			myinst=transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore=false;
		}
	}

	public void OnTap (TapGesture gesture) 
	{

		if (nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput || sC.noMiniSkip) 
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
		hitMe = hitter.transform.GetComponent<tunnelCheckSkip>();
		if (hitMe is tunnelCheckSkip)
		{
			if (hitMe.transform.GetInstanceID() == myinst)
			{

				// Skipping is allowed only after the puzzle is activated (tokenGameAttivato reads
				// 1) and before it is solved; skipGame checks the same pair again.
				if (SYLADOR.GameKeys.Valuei(master.tokenGameCompleto, "value") == 0 && SYLADOR.GameKeys.Valuei(master.tokenGameAttivato, "value") == 1)
				{
					nomore=true;
					gC.gControl.buttonSound.slPlay(0.9f, 1.1f);

					UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("MiniTunnelTiles", new Dictionary<string, object>{{"par", 1}});

					master.skipGame();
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
