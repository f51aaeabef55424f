/*
 * Drives one card of a looping carousel run by the parent surveyMasterCycler. The master places
 * the card with setUp, then calls comeIn, comeOut or fade to move it between slots whose
 * positions, scales and sorting orders the master holds. Each transition is a coroutine lasting
 * about half a second, and taps are ignored while noclick is set. Tapping a clickable card
 * restarts the master's timer and makes this card the current one.
 */
using UnityEngine;
using System.Collections;

public class surveyCycler : MonoBehaviour {
	
	[HideInInspector]
	public int id;

	private SpriteRenderer sprite;
	private bool noclick;
	[HideInInspector]
	public bool doPulse;
	
	private Transform trn;
	
	private surveyMasterCycler master;
	private int myinst;
	private RaycastHit2D hitter;
	private RaycastHit2D [] hit;
	private surveyCycler hitMe;

	void Awake()
	{
		// Cards begin unclickable until setUp or a finished fade clears noclick; trn and sprite
		// are cached here so the master's Start can call setUp.
		noclick=true;
		sprite=GetComponent<SpriteRenderer>();
		trn=transform;
		master=trn.parent.GetComponent<surveyMasterCycler>();
		
		myinst = transform.GetInstanceID();
		
		doPulse=false;
		
	}
	
	void Start () {
		
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
		
	}
	
	void Update()
	{
		if (!doPulse) return;
		// PingPong(Time.time, 1) rises from 0 to 1 and back every 2 s, so alpha swings between 0.5
		// and 1.5.
		setAlpha( 0.5f+Mathf.PingPong(Time.time,1.0f));
		
	}
	
	public void OnTap (TapGesture gesture) 
	{
		if (noclick) return;

		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		if(hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D hitINFO in hit)
		{
			if (hitINFO.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)	{
				hitter = hitINFO;
			}
		}
		hitMe = hitter.transform.GetComponent<surveyCycler>();
		if (hitMe is surveyCycler)
		{
			if (hitMe.transform.GetInstanceID() == myinst)
			{
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				// The automatic timer is pushed back before advancing, so a timed advance does not
				// follow straight after a manual one.
				master.esternalClick();
				master.clicked(id);
				
			}
		}
		
	}
	
	public void setUp (float val, Vector3 pos, Vector3 scale, bool status, int ord)
	{
		setAlpha(val);
		trn.localPosition=pos;
		trn.localScale=scale;
		noclick=status;
		sprite.sortingOrder=ord;
	}
	
	public void fade()
	{
		setAlpha(0.0f);
		sprite.sortingOrder=master.orderMezzo;
		StartCoroutine("doFade");
		
	}
	
	IEnumerator doFade()
	{
		float startv = 0.0f;
		float endV = 1.0f;
		trn.localPosition=master.orgPos;
		trn.localScale=master.orgScale;
		float i=0.0f;
		while (i <= 1.0f)
		{
			setAlpha(Mathf.Lerp(startv, endV, i));
			yield return new WaitForEndOfFrame();
			// Advancing by 2 per second makes the fade take about 0.5 s.
			i += Time.deltaTime*2;     
		}
		// The loop can stop just short of 1, so the final alpha is set explicitly.
		setAlpha(endV);
		noclick=false;
		doPulse=true;
		StopCoroutine("doFade");
	}

	public void comeIn()
	{
		noclick=true;
		doPulse=false;
		setAlpha(1.0f);
		sprite.sortingOrder=master.orderAvanti;
		gC.gControl.playAppear();
		StartCoroutine("doComeIn");
	}
	
	IEnumerator doComeIn()
	{
		trn.localPosition=master.orgPos;
		trn.localScale=master.orgScale;
		float i=0.0f;
		while (i <= 1.0f)
		{
			trn.localPosition=Vector3.Slerp(master.orgPos, master.destPos, i);
			trn.localScale=Vector3.Slerp(master.orgScale, master.destScale, i);
			yield return new WaitForEndOfFrame();
			i += Time.deltaTime*2;     
		}
		trn.localPosition=master.destPos;
		trn.localScale=master.destScale;
		StopCoroutine("doComeIn");
		
	}
	
	public void comeOut()
	{
		noclick=true;
		doPulse=false;
		setAlpha(1.0f);
		sprite.sortingOrder=master.orderDietro;
		gC.gControl.playDisappear();
		StartCoroutine("doComeOut");
	}
	
	IEnumerator doComeOut()
	{
		float startv = 1.0f;
		float endV = 0.0f;
		trn.localPosition=master.destPos;
		trn.localScale=master.destScale;
		float i=0.0f;
		while (i <= 1.0f)
		{
			trn.localPosition=Vector3.Slerp(master.destPos, master.orgPos, i);
			trn.localScale=Vector3.Slerp(master.destScale, master.orgScale, i);
			setAlpha(Mathf.Lerp(startv, endV, i));
			
			yield return new WaitForEndOfFrame();
			i += Time.deltaTime*2;     
		}
		trn.localPosition=master.orgPos;
		trn.localScale=master.orgScale;
		setAlpha(endV);
		StopCoroutine("doComeOut");
	}
	
	private void setAlpha(float val)
	{
		sprite.color = new Color(1.0f, 1.0f, 1.0f, val);
	}
}
