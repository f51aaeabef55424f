/*
 * A page-turn tap area for the globe minigame. Start works only while the minigame is unfinished:
 * it registers this object's PolygonCollider2D with the master and subscribes to taps and scene
 * exit. A tap that lands on this object first in sorting order turns the page through the master.
 * A true isLeft calls pageDX, otherwise pageSX. OnLeaveScene removes both subscriptions.
 */
using UnityEngine;

public class mappamondoPushRuota : MonoBehaviour
{
	public mappamondoMaster master;
	bool noclick;
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	mappamondoPushRuota hitMe;
	int myinst;
	public bool isLeft = true;
	
	void Start()
	{
		// un po in ritardo rispetto agli altri
		if(master.minigameNotComplete()) {
			// Registered so that gameCompletato can disable this collider, after which raycasts
			// stop reaching the area.
			master.addAreaRuota(GetComponent<PolygonCollider2D>());	
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			noclick = false;
		}
	}
	
	public void OnTap(TapGesture gesture)
	{
		if(master.minigameNotComplete() && !noclick && !gC.overlayOps && !sC.noInput && !gC.guiOps) {
			// raytrek
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
			// With a zero direction, RaycastAll returns the colliders under the tap point, so an
			// empty result means the tap hit nothing.
			if(hit.Length == 0) return;
			// quale ha l'order in layer maggiore?
			hitter = hit[0];
			for (int i=0; i<hit.Length; i++) {
				// A strict greater-than keeps the earliest hit on ties; for example, orders 2, 5,
				// 5 select the first 5.
				if(hit[i].collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
					hitter = hit [i];
			}
			// se ho colpito me stesso
			hitMe = hitter.transform.GetComponent<mappamondoPushRuota>();
			// Every instance receives the same tap, so the instance id makes only the tapped area
			// react.
			if(hitMe is mappamondoPushRuota && hitMe.transform.GetInstanceID()==myinst) {
				noclick = true;
				// pickup corretto them roll..
				if(isLeft)
					master.pageDX();
				else
					master.pageSX();
				// noclick stays true for 0.1 s, so one tap turns at most one page.
				Invoke ("clickPickOff", 0.1f);
			}
		}
	}
	
	void clickPickOff()
	{
		noclick = false;
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
