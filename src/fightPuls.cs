/*
 * A gem button in a fight minigame that the player presses to send its id to the fightMaster.
 * Awake finds the fightMaster two levels up and hides the child sprites named "glow" and "click".
 * minigameEnabled subscribes the finger-down and leave-scene handlers, and minigameDisabled
 * unsubscribes them. A first-finger press whose topmost hit is this object shows the click sprite
 * and blocks new presses. After 0.1 s, clicked reports id through pulsAction. The master can call
 * pulsInput to light the glow of the gem whose id matches.
 */
using UnityEngine;

public class fightPuls : MonoBehaviour
{
	[Tooltip("E' il colore della gemma")]
	[Header("Il figlio deve chiamarsi click")]
	public Color colore;
	[HideInInspector]
	public int id=-1;
	private int myinst;
	private RaycastHit2D[] hit;			
	private RaycastHit2D hitter;
	private fightPuls hitMe;
	private bool nomore;
	private bool setupOk;

	private SpriteRenderer clickRender;
	private SpriteRenderer glowRender;
	private SpriteRenderer[] tuttiRenders;

	//riferimento a dispatcher
	private fightMaster master;

	private void Awake()
	{
		// Assumes the gem sits exactly two levels below the object holding fightMaster.
		master=transform.parent.parent.GetComponent<fightMaster>();

		tuttiRenders=GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer renderer in tuttiRenders)
		{
			if(renderer.name=="glow")
			{
				glowRender=renderer;
				glowRender.enabled=false;
				continue;
			}
			if(renderer.name=="click")
			{
				clickRender=renderer;
				clickRender.enabled=false;
				continue;
			}

		}
	}

	#region "public methods"
	public void pulsInput(int val)
	{
		// Any value other than id hides both the click and glow sprites. A match only turns the
		// glow on and leaves the click sprite as it is.
		if(val!=id)
		{
			clickRender.enabled=false;
			if(glowRender)glowRender.enabled=false;
		}
		else
		{
			if(glowRender)glowRender.enabled=true;
		}
	}
	#endregion
	

	#region "minigameHandler"

	//---------------Controllo Minigame esterno-------------------
	void minigameEnabled()
	{
		clickRender.enabled=false;
		myinst=transform.GetInstanceID();
		
		//sottoscrivo gli eventi
		sC.cameraMain.GetComponent<FingerDownDetector>().OnFingerDown+=OnFingerDown;	
		gC.gControl.AbbandonaScena+=OnLeaveScene;

		nomore=false;
		setupOk=true;
	}

	void minigameDisabled()
	{
		nomore=true;
		setupOk=false;
		clickRender.enabled=false;
		
		//disottoscrivo gli eventi
		sC.cameraMain.GetComponent<FingerDownDetector>().OnFingerDown-=OnFingerDown;
		gC.gControl.AbbandonaScena-=OnLeaveScene;	
	}

	void minigameCompleted()
	{
		minigameDisabled();
	}
	#endregion

	#region "asteroid touch controller"
	void OnFingerDown(FingerDownEvent e)
	{
		// Only finger index 0 counts. Presses are ignored while the master forbids play, while a
		// press is pending (nomore), or while an overlay or GUI is busy.
		if(e.Finger.Index != 0 || !master.canPlay || nomore || gC.overlayOps || gC.guiOps)return;

		hit=Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(e.Position),Vector2.zero);
		if(hit.Length>0)hitter=hit[0];
		else return;
		// Keeps the hit whose renderer has the highest sortingOrder. On a tie the earlier hit
		// wins, so hits with orders 3, 7, 7 resolve to the first 7.
		foreach(RaycastHit2D h in hit)
		{
			if(h.collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
				hitter=h;
		}

		hitMe=hitter.transform.GetComponent<fightPuls>();	
		// Every gem receives every press, but only the gem that is itself the topmost hit reacts.
		if(hitMe is fightPuls && hitMe.transform.GetInstanceID()==myinst && setupOk)
		{
			// nomore stays true until clicked clears it, so a second press within the 0.1 s delay
			// is dropped.
			nomore=true;
			clickRender.enabled=true;
			Invoke("clicked",0.1f);
		}
	}

	void clicked()
	{


		clickRender.enabled=false;
		nomore=false;
		master.pulsAction(id);


	}
	#endregion


	void OnLeaveScene(object source,UDEAEvent e)
	{
		sC.cameraMain.GetComponent<FingerDownDetector>().OnFingerDown-=OnFingerDown;
		gC.gControl.AbbandonaScena-=OnLeaveScene;	

	}
}
