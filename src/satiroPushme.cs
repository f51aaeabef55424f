/*
 * Runs one rotating dial whose child ente entries, sorted by id, form a ring in which the entry
 * with game value 1 is the one shown. Start stores that entry's index as the start position unless
 * one is already stored, then listens for taps while the minigame is incomplete. A tap on this
 * dial moves it one step, and 0.15 s later collegato moves against its own orario direction.
 * ruotaTo walks the dial, one step every 0.1 s, to a given index or to the start position.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class satiroPushme : MonoBehaviour
{
	
	public string id;
	/// <summary>
	/// Together with Ruota's inverso this sets the step: both true or both false give +1, otherwise
	/// -1.
	/// </summary>
	public bool orario=true;
	
	public satiroPushme collegato;
	public satiroSkip skipManager;
	
	private System.Collections.Generic.List<ente> elems = new System.Collections.Generic.List<ente>();

	
	private int myinst;
	private int eleAtt;
	/// <summary>
	/// Index to return to on reset, kept under "satiroorgpos_"+id and reused by Start when present.
	/// </summary>
	private int orgPos;
	
	private bool canClick;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	
	private satiroPushme hitMe;
	
	private PolygonCollider2D colli;
	private persistentMe pers;
	
	
	
	// Use this for initialization
	void Awake() {
		canClick=false;
		colli=GetComponent<PolygonCollider2D>();
		pers=GetComponent<persistentMe>();
		}
	
	void Start(){
		
		if(SYLADOR.GameKeys.Valuei("minigame_satiri_completo",	"value")==0){
			
			elems=GetComponentsInChildren<ente>(true).ToList();
			elems.Sort(delegate(ente x, ente y) {return x.id.CompareTo(y.id);});
			
			// A result of -1 is taken to mean that no start position is stored yet.
			if(SYLADOR.GameKeys.GetFirstNodeOfTypei("satiroorgpos_"+id)==-1){
				for (int i=0;i<elems.Count;i++){
					if(SYLADOR.GameKeys.Valuei(elems[i].id,"value")==1){
						eleAtt=i;
						orgPos=eleAtt;						
						SYLADOR.GameKeys.Seti("satiroorgpos_"+id, orgPos, "value");
					}
				}
			}
			else{orgPos=SYLADOR.GameKeys.Valuei("satiroorgpos_"+id,"value");}
			
			
			myinst=transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture +=OnTap;
			gC.gControl.AbbandonaScena+= OnLeaveScene;
			
			canClick=true;
			
		}
	}
	
	/// <summary>
	/// Turns off the collider and the persistentMe component cached in Awake.
	/// </summary>
	public void eliminaPers(){
		colli.enabled=false;
		pers.enabled=false;
	}
	
	/// <summary>
	/// Acts only when no stored start exists. The position of val becomes orgPos and is stored.
	/// </summary>
	public void assegnaOrgPos(string val){
		// If val matches no entry, the current orgPos is stored unchanged.
		if(SYLADOR.GameKeys.GetFirstNodeOfTypei("satiroorgpos_"+id)==-1){
			for (int i=0;i<elems.Count;i++){
				if(elems[i].id==val){
					orgPos=i;
				}
			}
			SYLADOR.GameKeys.Seti("satiroorgpos_"+id, orgPos, "value");
		}
	}
	
	public void OnTap(TapGesture gesture){
		
		if(skipManager.gameComplete || !canClick || SYLADOR.GameKeys.Valuei("satiromancante_trigger","value")==1 || gC.overlayOps || sC.noInput  || gC.guiOps){return;}
		
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		if(hit.Length==0){return;}
		hitter=hit[0];
		
		// Among overlapping colliders the highest sortingOrder wins, and on a tie the earlier hit
		// stays.
		foreach (RaycastHit2D h in hit){
			if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter=h;
			}
		}
		
		hitMe=hitter.transform.GetComponent<satiroPushme>();
		if(hitMe is satiroPushme && hitMe.transform.GetInstanceID()==myinst){
			// Clicks stay locked for 0.1 s, so quick taps cannot step the dial twice at once.
			canClick=false;
			Ruota();
			Invoke("ruotaCollegato",0.15f);
			Invoke("clickPickOff",0.1f);
		}
	}
	
	void clickPickOff(){
		canClick=true;
	}
	
	void ruotaCollegato(){
		if(collegato != null){
			collegato.Ruota(false);
		}
	}
	
	public void Ruota(bool inverso=true){
		
		if(SYLADOR.GameKeys.Valuei("minigame_satiri_completo",	"value")==1){return;}
		
		// The shown entry is found again from the game keys each time; if none has value 1, eleAtt
		// keeps its last value.
		for (int i=0;i<elems.Count;i++){
			if(SYLADOR.GameKeys.Valuei(elems[i].id,"value")==1){
				eleAtt=i;
			}
		}

		
		
		SYLADOR.GameKeys.Set(elems[eleAtt].id,"0","value");
		eleAtt+=(orario?1:-1)*(inverso?1:-1);
		// For example, with 4 entries, eleAtt 3 and a +1 step, 4 wraps to 0.
		if(eleAtt>=elems.Count){eleAtt=0;}
		if(eleAtt<0){eleAtt=elems.Count-1;}
		SYLADOR.GameKeys.Set(elems[eleAtt].id,"1","value");
		if(elems[eleAtt].entSound!=null && !elems[eleAtt].entSound.isPlaying){elems[eleAtt].entSound.slPlay();}
		
	}

	public void ruotaTo(int destPos = -1){
		StartCoroutine("doRuotaTo",destPos);
	}

	/// <summary>
	/// This always steps +1, whatever orario is: with 4 entries, going from 3 to target 1 passes 0
	/// and stops after two steps. -1 means orgPos.
	/// </summary>
	IEnumerator doRuotaTo(int dpos = -1){
		if(dpos==-1){dpos=orgPos;}
		for (int i=0;i<elems.Count;i++){
			if(SYLADOR.GameKeys.Valuei(elems[i].id,"value")==1){
				eleAtt=i;
			}
		}

		while(eleAtt!=dpos){
		SYLADOR.GameKeys.Set(elems[eleAtt].id,"0","value");
		eleAtt+=1;
		if(eleAtt>=elems.Count){eleAtt=0;}
		if(eleAtt<0){eleAtt=elems.Count-1;}
		SYLADOR.GameKeys.Set(elems[eleAtt].id,"1","value");
		if(elems[eleAtt].entSound!=null && !elems[eleAtt].entSound.isPlaying){elems[eleAtt].entSound.slPlay();}
			yield return new WaitForSeconds(0.1f);
		}
		StopCoroutine("doRuotaTo");
	}

	public void OnLeaveScene(object source,SYLADOREvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena-= OnLeaveScene;
	}
}
