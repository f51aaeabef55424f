/*
 * Lets a sheet item be dropped onto this relief and hands it to one of the sheets in m.fogli for
 * rubbing. A finger release is raycast at a point shifted from the finger, and only a hit on this
 * object's own collider goes on. The item named by the "carrier" game key picks the branch:
 * "fogli" places the stack's next sheet, and "foglio_1" to "foglio_3" place one fixed sheet
 * showing the picture named by its icon. Every sheet branch needs both matita_01 and gomma to be
 * held. Rejected drops go back through slotBack, and the placed sheet later calls setTex, setID
 * and refreshAppunti.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class sagrato_01 : MonoBehaviour
{
	public sagrato_00 m;
	/// <summary>
	/// True while one of the foglio_n sheets sits on this relief, so a second single-sheet drop is
	/// sent back; the sheet clears it when collected.
	/// </summary>
	public bool occupato;
	
	private string sel;
	private string carrier;
	private string me;
	
	private string[] ids;
	
	/// <summary>
	/// Re-entry guard held while a drop is processed; every path out of OnFingerUp after it is set
	/// clears it again.
	/// </summary>
	private bool nomore;
	
	private static Dictionary<string,int>mp;

	private ente ent;
	private ente tempEnt;
	private Texture2D temptex;
	
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private Vector3 castPos;
	
	private int myinst;
	
	// Use this for initialization
	void Start () {

		me=gameObject.name;
		nomore=false;
		occupato=false;
		sC.cameraMain.GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp; 
		gC.gControl.AbbandonaScena+= OnLeaveScene;
		ent=GetComponent<ente>();
		// me ends up as the ente id, which is what sel is compared to below.
		me=ent.id;
		myinst=collider2D.GetInstanceID();
		// setID reads the second part of this split, so the id needs at least one underscore.
		ids = ent.id.Split('_');

	}
	
	public void OnFingerUp (FingerUpEvent e){
		
		
		carrier=SYLADOR.GameKeys.Value("carrier","value");
		// An empty carrier means nothing is being dragged; overlays, GUI or blocked input also
		// make the release be ignored.
		if(nomore || carrier==string.Empty || gC.overlayOps || sC.noInput || gC.guiOps){ return;}
		nomore=true;
		// The offsets are scaled by the scene factor only when no inventory slot is current.
		castPos=sC.cameraMain.ScreenToWorldPoint(e.Position)+sC.screenController.toccoOff+sC.iconaOff*(sC.currentSlot!=null ? 1 : sC.currentSceneScaleFactor )+sC.iconaPivotOff*(sC.currentSlot!=null ? 1 : sC.currentSceneScaleFactor );
		
		hitter = Physics2D.Raycast(castPos, Vector2.zero);
		if (hitter.collider!=null && hitter.collider.GetInstanceID()==myinst){
			tempEnt=hitter.collider.GetComponent<ente>();
		}
		else{nomore=false;return;}
		
		if(tempEnt==null){nomore=false;return;}
		
		sel=tempEnt.id;
		
		if(sel==me){
			switch(carrier){
			case "fogli":
				if(SYLADOR.GameKeys.Valuei("matita_01","value")==0 || SYLADOR.GameKeys.Valuei("gomma","value")==0)
					{gC.gControl.ttx.showText(babel.trd("l000261"),"invback_faded");slotBack();nomore=false;return;}
				// usi is the index into m.fogli of the stack's next sheet; with a negative value
				// this branch places nothing.
				if(SYLADOR.GameKeys.Valuei("fogli","usi")>=0){
					int j = SYLADOR.GameKeys.Valuei("fogli","usi");
					// farrotoli_j records which relief last received sheet j, so dropping the
					// stack on the same relief again sends it back.
					if(SYLADOR.GameKeys.Valuei("farrotoli_"+j.ToString(),"value")!=GetInstanceID()){
						if(m.sFoglio  && !m.sFoglio.isPlaying){m.sFoglio.slPlay();}
						SYLADOR.GameKeys.Seti("farrotoli_"+j.ToString(), GetInstanceID(), "value");//altimenti potrebbe essere ridatato dallo stesso foglio
						// cal=1 marks the sheet as taken from the stack, so collecting it later
						// uses up one stack use.
						SYLADOR.GameKeys.Seti("fogli",1,"cal");
						m.fogli[j].preparati(this);
						m.fogli[j].canStart();
						m.fogli[j].renderer.material.SetTexture("_SecondTex",setTex(setID()));
						m.fogli[j].attivo=0;
						SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
					}else{slotBack();}
				}
				break;
			case "foglio_1":
				if(SYLADOR.GameKeys.Valuei("matita_01","value")==0 || SYLADOR.GameKeys.Valuei("gomma","value")==0)
					{gC.gControl.ttx.showText(babel.trd("l000261"),"invback_faded");slotBack();nomore=false;return;}
				// foglio_1 uses m.fogli[0], foglio_2 m.fogli[1] and foglio_3 m.fogli[2]; attivo 5
				// starts the one-second wait before the sheet reacts to the eraser or pencil.
				if(!occupato){
					if(m.sFoglio && !m.sFoglio.isPlaying){m.sFoglio.slPlay();}
					// cal=0 keeps the later collection of this sheet from consuming a stack use.
					SYLADOR.GameKeys.Seti("fogli",0,"cal");
					occupato=true;
					m.fogli[0].preparati(this);
					m.fogli[0].canStart(true,setTex(texName("foglio_1")));//se dal minigame
					m.fogli[0].tempo=Time.time;//idem
					m.fogli[0].attivo=5;
					sC.currentSlot.taken();
					SYLADOR.GameKeys.Set("foglio_1","0","value");
					SYLADOR.GameKeys.Set("foglio_1","1","limbo");
					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
					}else{slotBack();}
				break;
			case "foglio_2":
				if(SYLADOR.GameKeys.Valuei("matita_01","value")==0 || SYLADOR.GameKeys.Valuei("gomma","value")==0)
					{gC.gControl.ttx.showText(babel.trd("l000261"),"invback_faded");slotBack();nomore=false;return;}
				if(!occupato){
					if(m.sFoglio && !m.sFoglio.isPlaying){m.sFoglio.slPlay();}
					SYLADOR.GameKeys.Seti("fogli",0,"cal");
					occupato=true;
					m.fogli[1].preparati(this);
					m.fogli[1].canStart(true,setTex(texName("foglio_2")));//se dal minigame
					m.fogli[1].tempo=Time.time;//idem
					m.fogli[1].attivo=5;
					sC.currentSlot.taken();
					SYLADOR.GameKeys.Set("foglio_2","0","value");
					SYLADOR.GameKeys.Set("foglio_2","1","limbo");
					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
				}else{slotBack();}
				break;		
			case "foglio_3":
				if(SYLADOR.GameKeys.Valuei("matita_01","value")==0 || SYLADOR.GameKeys.Valuei("gomma","value")==0)
					{gC.gControl.ttx.showText(babel.trd("l000261"),"invback_faded");slotBack();nomore=false;return;}
				if(!occupato){
					if(m.sFoglio && !m.sFoglio.isPlaying){m.sFoglio.slPlay();}
					SYLADOR.GameKeys.Seti("fogli",0,"cal");
					occupato=true;
					m.fogli[2].preparati(this);
					m.fogli[2].canStart(true,setTex(texName("foglio_3")));//se dal minigame
					m.fogli[2].tempo=Time.time;//idem
					m.fogli[2].attivo=5;
					sC.currentSlot.taken();
					SYLADOR.GameKeys.Set("foglio_3","0","value");
					SYLADOR.GameKeys.Set("foglio_3","1","limbo");
					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
				}else{slotBack();}
				break;
				
			default:
				slotBack();
				break;
			}
		}
		
		nomore=false;
	}
	
	
	
	/// <summary>
	/// Ends the drag of the current slot and clears the carrier. A stack with usi &gt;= 0 is
	/// released, a stack with negative usi is marked taken instead, and any other item is released.
	/// With no current slot nothing changes, the carrier included.
	/// </summary>
	private void slotBack(){
		
		if(sC.currentSlot==null){return;}
		
		string k=SYLADOR.GameKeys.Value("carrier","value");
		if(k=="fogli"){
			if(SYLADOR.GameKeys.Valuei("fogli","usi")>=0){
				sC.currentSlot.OnDragEnded(-1);
				sC.currentSlot=null;
			}else{sC.currentSlot.taken();}
		}else{
			sC.currentSlot.OnDragEnded(-1);
			sC.currentSlot=null;
		}
		SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
	}
	
	/// <summary>
	/// Returns the second '_'-separated part of the ente id, e.g. "x_7" gives "7".
	/// </summary>
	public string setID(){
		return ids[1];
	}
	
	public void OnLeaveScene(object source,SYLADOREvent e){
		sC.cameraMain.GetComponent<FingerUpDetector>().OnFingerUp -= OnFingerUp; 
		gC.gControl.AbbandonaScena-= OnLeaveScene;
	}
	
	/// <summary>
	/// The last texture whose name equals t wins, and the first entry is the fallback when none
	/// matches, so m.bassoPic must not be empty.
	/// </summary>
	public Texture2D setTex(string t){
		Texture2D scelta=m.bassoPic[0];
		foreach (Texture2D pic in m.bassoPic){
			if(pic.name==t){scelta=pic;}
		}
		return scelta;
	}
	
	/// <summary>
	/// Returns the trimmed second '_'-separated part of the item's icon; a collected sheet's icon
	/// is "icona_" plus a relief suffix, so this yields that suffix for setTex.
	/// </summary>
	public string texName(string name){
		string icon=SYLADOR.GameKeys.Value(name,"icon");
		string[] pack = icon.Split('_');
		return pack[1].Trim();
	}
	
	public void refreshAppunti(string nome,string val){
		m.refreshAppunti(nome,val); 
	}
	
}
