/*
 * Turns a child sprite of the puzzle into a reset button. It subscribes to taps only while the
 * puzzle's token still reads 0, and it unsubscribes when the scene is left. A tap counts only when
 * this object is the topmost sprite and no blocking flag is set. It then asks the master to reset
 * and shows the sprite for 0.1 s, during which nomore makes further taps be ignored.
 */
using UnityEngine;

public class sokobanReset : MonoBehaviour {
	
	private sokobanMaster master;
	private int myinst;

	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private sokobanReset hitMe;

	private bool nomore;

	private SpriteRenderer rende;

	void Start () {
		master=transform.parent.GetComponent<sokobanMaster>();
		rende=GetComponent<SpriteRenderer>();
		rende.enabled=false;
		// If the puzzle is already solved, the button never subscribes, so it stays hidden and
		// inert.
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

		if (master.completo || master.noclick || nomore || !master.enabled || gC.overlayOps || gC.guiOps || sC.noInput)
			return;

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		
		if (hit.Length == 0)
			return;
		// The topmost sprite by sortingOrder wins, ties go to the earlier hit.
		hitter = hit[0];
		foreach (RaycastHit2D hitINFO in hit)
		{
			if (hitINFO.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
			{
				hitter = hitINFO;
			}
		}
		hitMe = hitter.transform.GetComponent<sokobanReset>();
		if (hitMe is sokobanReset)
		{
			// Every instance hears every tap, so comparing instance IDs lets only the button
			// actually hit respond.
			if (hitMe.transform.GetInstanceID() == myinst)
			{
				if (SYLADOR.GameKeys.Valuei(master.token, "value") == 0)
				{
					nomore=true;
					gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
					master.resetta();
					rende.enabled=true;
					Invoke("clicked", 0.1f);
				}
			}
		}
	}
	void clicked()
	{
		nomore=false;
		rende.enabled=false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e) 
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
