/*
 * Works as a reset button for the dials in satiri; its sprite stays hidden except for a 0.1 s
 * flash when pressed. Taps are registered only if the minigame is incomplete at Start, and a press
 * also needs satiromancante_trigger at 0. doReset calls ruotaTo on each dial 0.1 s apart.
 */
using UnityEngine;
using System.Collections;

public class satiroReset : MonoBehaviour
{
	public satiroPushme[] satiri;
	
	private int myinst;
	private int idx;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private satiroReset hitMe;
	private bool nomore;
	private SpriteRenderer rende;
	// Use this for initialization
	void Start()
	{		
		rende=GetComponent<SpriteRenderer>();
		rende.enabled=false;
		
		if(checkSingle()){
			myinst=transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture +=OnTap;
			gC.gControl.AbbandonaScena+= OnLeaveScene;
			nomore=false;
		}
	}
	
	public void OnTap(TapGesture gesture){
		
			if(nomore || gC.overlayOps || gC.guiOps || sC.noInput){return;}
			
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
			if(hit.Length==0){return;}
			hitter=hit[0];
			
			// The topmost hit by sortingOrder decides, as in satiroPushme.
			foreach (RaycastHit2D h in hit){
				if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
					hitter=h;
				}		
			}
			
			
			hitMe=hitter.transform.GetComponent<satiroReset>();
			if(hitMe is satiroReset && hitMe.transform.GetInstanceID()==myinst && checkBoth()){
				nomore=true;
				gC.gControl.buttonSound.slPlay(0.9f,1.1f);
				rende.enabled=true;
				Invoke("clicked",0.1f);
				StartCoroutine("doReset");
			}
	}

	IEnumerator doReset(){
		for (idx=0;idx<satiri.Length;idx++){
			satiri[idx].ruotaTo();	
			yield return new WaitForSeconds(0.1f);
		}
		// Presses open again once every dial has been started, while those dials may still be
		// turning in their own coroutines.
		nomore=false;
		StopCoroutine("doReset");
	}
	void clicked(){
		rende.enabled=false;
	}

	bool checkSingle(){
		return SYLADOR.GameKeys.Valuei("minigame_satiri_completo",	"value")==0;
	}

	bool checkBoth(){
		return SYLADOR.GameKeys.Valuei("satiromancante_trigger",	"value")==0 && SYLADOR.GameKeys.Valuei("minigame_satiri_completo",	"value")==0;
	}
	
	public void OnLeaveScene(object source,SYLADOREvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena-= OnLeaveScene;
	}
}
