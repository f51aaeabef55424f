/*
 * A skip button for the fight minigame, subscribed to the camera's tap recognizer between
 * minigameEnabled and minigameDisabled. A tap resolves to the topmost 2D hit by sortingOrder. If
 * that hit is this object, the button plays the button sound, calls skipGame on the fightMaster
 * and flashes its sprite for 0.1 s.
 */
using UnityEngine;

public class fightSkip : MonoBehaviour
{
	private int myinst;
	private RaycastHit2D[] hit;			
	private RaycastHit2D hitter;
	private fightSkip hitMe;
	private bool nomore;
	private bool setupOk;
	private SpriteRenderer rende;
	
	//riferimento a dispatcher
	private fightMaster master;

	private void Awake()
	{
		master=transform.parent.parent.GetComponent<fightMaster>();

		rende=GetComponent<SpriteRenderer>();
		rende.enabled=false;
	}
	
	#region "minigameHandler"
	
	//---------------Controllo Minigame esterno-------------------
	void minigameEnabled()
	{
		rende.enabled=false;
		myinst=transform.GetInstanceID();
		
		//sottoscrivo gli eventi
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture+=OnTap;	
		gC.gControl.AbbandonaScena+=OnLeaveScene;
		
		nomore=false;
		setupOk=true;
	}
	
	void minigameDisabled()
	{
		nomore=true;
		setupOk=false;
		rende.enabled=false;
		
		//disottoscrivo gli eventi
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture-=OnTap;
		gC.gControl.AbbandonaScena-=OnLeaveScene;		
	}
	
	void minigameCompleted()
	{
		minigameDisabled();
	}
	#endregion
	
	#region "asteroid touch controller"
	void OnTap(TapGesture gesture)
	{
		// Unlike the gem buttons, any finger's tap is accepted, and the master's canPlay flag is
		// not checked.
		if(nomore || gC.overlayOps || gC.guiOps)return;
		
		hit=Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		
		if(hit.Length>0)hitter=hit[0];
		else return;
		
		foreach(RaycastHit2D h in hit)
		{
			if(h.collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
				hitter=h;
		}
		
		hitMe=hitter.transform.GetComponent<fightSkip>();	
		if(hitMe is fightSkip && hitMe.transform.GetInstanceID()==myinst && setupOk)
		{
			// Both flags stay set after the flash, because clicked only hides the sprite. The
			// button therefore fires once until minigameEnabled runs again.
			nomore=true;
			setupOk=false;

			AudioSourceExtensions.slPlay(gC.gControl.buttonSound,0.9f,1.1f);

			// The skip is requested before the visual flash starts, so the master reacts right
			// away.
			master.skipGame();
			
			rende.enabled=true;
			Invoke("clicked",0.1f);
		}
	}
	
	void clicked()
	{
			rende.enabled=false;
	}
	#endregion
	
	void OnLeaveScene(object source,UDEAEvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture-=OnTap;	
		gC.gControl.AbbandonaScena-=OnLeaveScene;	

	}
}
