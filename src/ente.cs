/*
 * Drives one interactive scene object. On a tap or when a carried item is dropped on it, the code
 * branches on tipo and reads and writes fields of this entity's entry in SYLADOR.GameKeys,
 * selected by id. Stored keys connect the calls: dragIn reads the carrier key set elsewhere, and
 * performActions runs action strings from the entry. posBack and doPosBack animate a dragged
 * object back to its saved opos, while fader opens or closes a close-up between spos and epos and
 * then swaps them for the reverse move. Entities with showPersistent subscribe to gC.gControl
 * events to keep a ring indicator while on screen, and unsubscribe when the scene is left.
 */
using UnityEngine;
using System.Globalization;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class ente : MonoBehaviour {

	/// <summary>
	/// Chooses the branch taken in dragIn and tapped; Start also keys PILA and SWAP_ROTA_ROT setup
	/// off it.
	/// </summary>
	public dt.tp 		tipo;

	/// <summary>
	/// Key of this entity's entry in SYLADOR.GameKeys; every per-entity field (opos, olay, value,
	/// dest, itr and others) is read and written under it, and other code finds this entity in
	/// sC.enti by matching it.
	/// </summary>
	public string 		id;

	/// <summary>
	/// When set, Start saves the home position and sorting order so posBack can return the object
	/// there.
	/// </summary>
	public bool			draggable;

	public bool 		showPersistent;
	/// <summary>
	/// Sorting orders added above the sprite's own order for the ring indicator; with the default 2
	/// and a sprite at order 10 the ring sits at 12.
	/// </summary>
	public int 			persistentOrderOff=2;

	/// <summary>
	/// For SWAP_ROTA_ROT, taps don't rotate; a tap only plays entRotSound, and only when the object
	/// is also not draggable.
	/// </summary>
	public bool 		rotaswapNoRot;

	/// <summary>
	/// Selects the transition for GATE taps: the tunnel scene when set, vuota otherwise.
	/// </summary>
	public bool 		isGate3D;

	/// <summary>
	/// Enables alignRot and makes doPosBack turn the object back to its saved rotOrg angle while it
	/// returns.
	/// </summary>
	public bool 		ruotaInDrag;
	/// <summary>
	/// For OBJREQ, only the carrier's prefix before the first underscore is matched, and the drop
	/// is recorded per receiving entity.
	/// </summary>
	public bool 		dropperOneShot;

	/// <summary>
	/// On disable, a draggable object jumps straight to its saved opos instead of animating there.
	/// </summary>
	public bool 		resetPosOnDisable;

	public bool			cursoreTalkMe;
	public bool			cursoreGearMe;
	public bool			cursoreForzaGate;

	/// <summary>
	/// Suppresses the shrink animation in fakePopOut; its messages and end actions still run.
	/// </summary>
	public bool			noFakePopOut;

	/// <summary>
	/// Forces TransformIsVisible to false, so no ring indicator is kept.
	/// </summary>
	public bool 		overrideVisibility;

	public int			gateDir;

	/// <summary>
	/// Alpha change per second for revealIn and revealOut; 0 or less skips the fade. With 2 a full
	/// fade takes about half a second.
	/// </summary>
	public float		fspeed;

	public AudioSource 	entSound;
	public AudioSource	entRotSound;
	public AudioSource	entAltSound;

	[HideInInspector]
	public SpriteRenderer rende;

	/// <summary>
	/// Local offset of the ring indicator and of the point tested for visibility; for viewport
	/// tests and auto zoom it is scaled by sC.currentSceneScaleFactor and sC.clupScale.
	/// </summary>
	public Vector3 		hOff;

	/// <summary>
	/// Whole viewport in normalised coordinates; a projected point counts as on screen when its x
	/// and y fall inside 0..1.
	/// </summary>
	Rect 				viewPort = new Rect(0,0,1,1);

	[HideInInspector]
	public Transform	trn;

	/// <summary>
	/// Id read from this entity's dest field on an OBJCOMB tap; the ente with that id is the
	/// close-up that gets opened.
	/// </summary>
	private	string		clupDest;
	private Color		colore;
	private float		alphaVal;

	private float 		alphaStart;
	private float 		alphaDest;

	private float 		sens;

	private bool 		goFade;

	private bool		fadeInProgress;

	/// <summary>
	/// Items accepted by a PILA, in placement order; created in Start only while the key named by
	/// compltok still has value "0".
	/// </summary>
	private List<ente>		listaEnti;

	/// <summary>
	/// The other entity of the last SWAP_ROTA_ROT swap; doPosBack restores its sorting order after
	/// the return and then clears it.
	/// </summary>
	private ente 		swapPartner;
	/// <summary>
	/// Ring created by indicateMe; destroyed when hidden, off screen, disabled or told to stop.
	/// </summary>
	private ParticleSystem	indiMe;
	private Vector3		vision;

	/// <summary>
	/// True while doRotswapROT runs; taps during a turn are ignored so rotations don't stack.
	/// </summary>
	private	bool		rotaswapInRotation;

	// ------------------------

	void Awake() {
		// Cached in Awake because OnEnable, which runs before Start, can already reach rende and
		// trn through checkVisibility.
		rende=GetComponent<SpriteRenderer>();
		trn=GetComponent<Transform>();

		rotaswapInRotation=false;
		fadeInProgress=false;
	}

	void Start() {
		if (draggable) {
			// Home position is stored with ten decimals so doPosBack and OnDisable can read it
			// back as a Vector; olay is the sorting order restored after drags, swaps and
			// rotations.
			SYLADOR.GameKeys.Set(id,trn.localPosition.ToString("f10"),"opos");
			SYLADOR.GameKeys.Seti(id,rende.sortingOrder,"olay");
		}
		// SWAP_ROTA_ROT pieces need olay even when not draggable, since doRotswapROT restores it
		// after each turn.
		if (tipo == dt.tp.SWAP_ROTA_ROT) {
			SYLADOR.GameKeys.Seti(id,rende.sortingOrder,"olay");
		}

		if (rende) {
			// With a positive fspeed the sprite fades in, and its collider is enabled only at the
			// end so it can't be tapped mid-fade; otherwise it appears and becomes tappable at
			// once.
			if (fspeed > 0) {
				StartCoroutine("revealIn");
			} else {
				rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,1);
				if (rende.collider2D) rende.collider2D.enabled=true;
			}
		}

		if (tipo == dt.tp.PILA) {
			// Only an unsolved pile, whose compltok key still reads "0", gets its item list and a
			// scene-leave handler; that handler calls resetPila.
			if ((SYLADOR.GameKeys.Value(SYLADOR.GameKeys.Value(id,"compltok"),"value") == "0")) {
				listaEnti=new List<ente>();

				// Removing before adding keeps a single subscription, which matters because a PILA
				// with showPersistent attaches OnLeaveScene in both blocks.
				gC.gControl.AbbandonaScena					-= OnLeaveScene;
				gC.gControl.AbbandonaScena					+= OnLeaveScene;
			}
		}

		if (showPersistent) {
			gC.gControl.visibilityCheck						+= checkVisibility;
			gC.gControl.AbbandonaScena						-= OnLeaveScene;
			gC.gControl.AbbandonaScena						+= OnLeaveScene;
		}

	}

	void OnEnable() {
		// Runs on every enable, so the showEnte subscription matches the object's current
		// visibility.
		checkVisibility(null,null);
	}

	void OnDisable() {
		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
		// Needs a saved home; the return animation is stopped first so it can't move the object
		// again after the jump.
		if (draggable && resetPosOnDisable && tempData != null && tempData.String("opos")!=string.Empty) {
			StopCoroutine("doPosBack");
			trn.localPosition=tempData.Vector("opos");
		}
		if (showPersistent) {
			// Unsubscribes from showEnte and destroys the ring, so a disabled object shows no
			// indicator.
			if (gC.gControl != null) gC.gControl.showEnte-=indicateMe;
			if (indiMe != null) Destroy(indiMe.gameObject);
		}
	}

	public void checkVisibility(object source,SYLADOREvent e) {
		if (showPersistent) {
			// On screen: subscribe once to showEnte (remove, then add). Off screen: unsubscribe
			// and destroy any ring.
			if (TransformIsVisible()) {
				gC.gControl.showEnte-=indicateMe;
				gC.gControl.showEnte+=indicateMe;
			} else {
				gC.gControl.showEnte-=indicateMe;
				if (indiMe != null) Destroy(indiMe.gameObject);
			}
		}
	}

	/// <summary>
	/// Returns false when forced off, inactive, or when a close-up is open and this sprite is not
	/// on the CLOSEUP layer; otherwise projects the scaled hOff point to viewport space and tests
	/// it against 0..1.
	/// </summary>
	bool TransformIsVisible() {

		//safety check per fader clup
		if (overrideVisibility) {
			return false;
		}

		if (!gameObject.activeInHierarchy) {
			return false;
		}

		if (gC.gControl.clupApertoGlobal && rende.sortingLayerName!="CLOSEUP") {
			return false;
		}

		// Example: hOff (0,1,0), scene scale factor 2 and clupScale 1 put the tested point 2 units
		// above the pivot.
		vision=sC.cameraMain.WorldToViewportPoint(trn.position+hOff*sC.currentSceneScaleFactor*sC.clupScale);
		if (viewPort.Contains(vision)) {
			return true;
		}

		return false;
	}

	void indicateMeDelayed() {
		indicateMe(true,null);
	}

	/// <summary>
	/// Stops the fake close animation and detaches all three event handlers; a PILA also resets, so
	/// its placed items return home.
	/// </summary>
	public void OnLeaveScene(object source, SYLADOREvent e) {

		StopCoroutine("fakeFader");

		gC.gControl.AbbandonaScena					-= OnLeaveScene;
		gC.gControl.showEnte						-= indicateMe;
		gC.gControl.visibilityCheck					-= checkVisibility;

		if (tipo == dt.tp.PILA) {
			resetPila();
		}
	}

	public void indicateMe(object source,SYLADOREvent e) {
		// source must be a boxed bool: true creates a ring, false destroys the current one.
		bool val=(bool)source;
		if (val) {
			// The ring is parented to this transform at hOff and sorted on the sprite's layer,
			// persistentOrderOff above it.
			indiMe=Instantiate(gC.gControl.ring) as ParticleSystem;
			indiMe.transform.parent=trn;
			indiMe.transform.localPosition=hOff;
			indiMe.renderer.sortingLayerName=rende.sortingLayerName;
			indiMe.renderer.sortingOrder=rende.sortingOrder+persistentOrderOff;
			indiMe.Play();

			// conta is sent to the ring's own transform and needs no receiver.
			indiMe.transform.SendMessage("conta",SendMessageOptions.DontRequireReceiver);
		} else {
			if (indiMe != null) Destroy(indiMe.gameObject);
		}
	}


	/// <summary>
	/// True when brqr is empty or when at least one of its comma-separated "key=value" terms passes
	/// DoesHave. Example: "lamp, oil=2" passes if lamp has 1 or oil has 2.
	/// </summary>
	bool checkORtoken() {

		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		bool result=false;

		string token=tempData.String("brqr");
		if (token!=string.Empty) {
			string[] split1=token.Split(',');
			foreach(string vl in split1) {

				// A term without '=' gets "=1" appended, so "lamp" becomes "lamp=1".
				string vl1=(vl.IndexOf("=")<0 ? vl+"=1" : vl);
				string[] split2=vl1.Split('=');

				string item=split2[0].Trim();

				int    val=-1;
				// An unparsable number leaves val at 0, because TryParse writes 0 on failure; an
				// explicit -1 is also mapped to 0.
				int.TryParse(split2[1].Trim(),out val);
				if (val==-1) val=0;

				if (SYLADOR.GameKeys.DoesHave(item,val,"value")) {
					result=true;
					break;
				}
			}
		} else {
			result=true;
		}

		return result;
	}

	/// <summary>
	/// Uses the same term syntax as checkORtoken, but on the field named by token, and every term
	/// must hold: any term that DoesNotHave reports makes the result false. An empty field gives
	/// true. Example: "key, gate=0" needs key at 1 and gate at 0.
	/// </summary>
	bool checkANDtoken(string token) {

		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		bool result=true;

		string tokenData=tempData.String(token);
		if (tokenData!=string.Empty) {
			string[] split1=tokenData.Split(',');
			foreach(string vl in split1) {

				string vl1=(vl.IndexOf("=")<0 ? vl+"=1" : vl);
				string[] split2=vl1.Split('=');

				string item=split2[0].Trim();

				int    val=-1;
				int.TryParse(split2[1].Trim(),out val);
				if (val==-1) val=0;

				if (SYLADOR.GameKeys.DoesNotHave(item,val,"value")) {
					result=false;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Runs the comma-separated actions in the field named by token (act by default), in order.
	/// Each action is exactly three space-separated words: op, target, argument. Example: "+ coins
	/// 2, = door 1" adds 2 to coins' value and sets door's value to 1.
	/// </summary>
	void performActions(string token="act") {

		string 	tokenData=SYLADOR.GameKeys.Value(id,token);
		// The carrier id is read once here and compared against every action's target below.
		string 	carrier=SYLADOR.GameKeys.Value("carrier","value");

		if ((tokenData!=string.Empty)) {
			string[] split1=tokenData.Split(',');
			foreach(string vl in split1) {
				string[] split2=vl.Trim().Split(' ');

				if (split2.Length!=3) {
					// An action without exactly three words ends the whole call, so later actions
					// don't run either.
					return;
				}

				switch(split2[0]) {
				case "+":
					// Numbers parse with the invariant culture, so the decimal separator is '.';
					// text that isn't a number throws FormatException.
					SYLADOR.GameKeys.Add(split2[1],float.Parse(split2[2],CultureInfo.InvariantCulture),"value");
					break;
				case "-":
					SYLADOR.GameKeys.Subtract(split2[1],float.Parse(split2[2],CultureInfo.InvariantCulture),"value");
					break;
				case "=":
					SYLADOR.GameKeys.Setf(split2[1],float.Parse(split2[2],CultureInfo.InvariantCulture),"value");
					break;
					
				case "closeup":
					switch(split2[1]) {
					case "last":
						if (sC.lastSelection != null && sC.lastSelection is ente) {
							// Closes the last selected close-up after the given seconds, but only
							// if that selection is an ente.
							Invoke("closeLastCloseUp",float.Parse(split2[2],CultureInfo.InvariantCulture));
						}
						break;
					}
					break;
					
				case "sound":
					// Schedules the first matching ente's sound with the given delay, then returns
					// from performActions, so actions after a matched "sound" don't run.
					foreach (ente myEnte in sC.enti) {
						if (myEnte.id==split2[1] && myEnte.entSound!=null) {
							myEnte.preparePlaySound(float.Parse(split2[2],CultureInfo.InvariantCulture));
							return;
						}
					}
					break;
					
				case "ghostclock":
					gC.gControl.clockBtn.Disable();
					break;
					
				case "pdiario":
					switch(split2[1]) {
					case "add":
						gC.gControl.addToDiary(split2[2],true);
						break;
					}
					break;
					
				case "itm":
					switch(split2[1]) {
					case "bck":
						// Sends the carried object back: through the current slot when one is set,
						// otherwise by calling posBack on the ente whose id is the carrier.
						if (split2[2]=="carrier") {
							if (sC.currentSlot!=null) {
								sC.currentSlot.OnDragEnded(-1f);
								sC.currentSlot=null;
							} else {
								foreach (ente myEnte in sC.enti) {
									if (myEnte.id==SYLADOR.GameKeys.Value("carrier","value")) {
										myEnte.posBack();
										break;
									}
								}
							}
						}
						break;
					case "rim":
						gC.gControl.slotRemove(split2[2]);
						break;
					}
					break;
					
				case "mfield":
					// The target is "key@field", and in the value '@' stands for ',' and '#' for '
					// '. Example: "mfield door@pos 1@2#3" writes "1,2 3" to door's pos field, and
					// "*" writes an empty string.
					string[] mfieldItem=split2[1].Trim().Split(new char[]{'@',' '}, System.StringSplitOptions.RemoveEmptyEntries);
					
					if (mfieldItem.Length==2) {
						if (split2[2]=="*") {
							SYLADOR.GameKeys.Set(mfieldItem[0],string.Empty,mfieldItem[1]);
						} else {
							string mfieldVal=split2[2].Replace('@',',').Replace('#',' ');
							SYLADOR.GameKeys.Set(mfieldItem[0],mfieldVal,mfieldItem[1]);
						}
					}
					break;
					
				case "snotify":
					// Argument order here is delay, then text key: "snotify 1.5 hello" passes
					// babel.trd("hello") and 1.5 to showTextDelay.
					gC.gControl.ttx.showTextDelay(babel.trd(split2[2]),float.Parse(split2[1],CultureInfo.InvariantCulture));
					break;
					
				case "snotifytut":
					gC.gControl.ttx.showText(babel.trd(split2[1]),"helpback");
					break;
					
					case "mscore":
						// clue and fadeto both call mGetin with the number; they differ only in
						// the bool argument.
						switch(split2[1]) {
						case "clue":
							sC.mM.mGetin(int.Parse(split2[2]),true);
							break;
						case "fadeto":
							sC.mM.mGetin(int.Parse(split2[2]),false);
							break;
						case "pause":
							sC.mM.mPause();
							break;
						case "replay":
							sC.mM.mContinue();
							break;
						}
						break;

					case "zoom":
						switch(split2[1]) {
						case "min":
							sC.screenController.setMinZoomDelayed(float.Parse(split2[2],CultureInfo.InvariantCulture));
							break;
						case "max":
							sC.screenController.setMaxZoomDelayed(float.Parse(split2[2],CultureInfo.InvariantCulture));
							break;
						case "auto":
							if (split2[2]!="out") {
								foreach (ente myEnte in sC.enti) {
									if (myEnte.id==split2[2]) {
										// The zoom target uses the same scaled hOff point that
										// TransformIsVisible tests.
										sC.screenController.autoPinchIn(myEnte.trn.position+myEnte.hOff*sC.currentSceneScaleFactor*sC.clupScale);
										break;
									}
								}
							} else {
								sC.screenController.autoPinchOut();
							}
							break;
						}
						break;

					case "switchsprites":
						// SendMessageUpwards calls switchSprites on this object and on each of its
						// ancestors.
						gameObject.SendMessageUpwards("switchSprites",int.Parse(split2[1]),SendMessageOptions.DontRequireReceiver);
						break;

					case "tutor":
						switch(split2[1]) {
						case "open":
							gC.gControl.showTutoBox(docet.tutor(split2[2]));
							break;
						case "dopen":
							// dopen takes "name@seconds"; "intro@2" passes intro and 2 to
							// showTutorBoxDelayed, and only two parts are accepted.
							string[] tutData=split2[2].Trim().Split(new char[]{'@',' '}, System.StringSplitOptions.RemoveEmptyEntries);
							if (tutData.Length==2) {
								float timeShow=-1;
								timeShow=float.Parse(tutData[1],CultureInfo.InvariantCulture);
								if (timeShow==-1) timeShow=0;

								gC.gControl.showTutorBoxDelayed(tutData[0],timeShow);
							}
							break;
						case "close":
							gC.gControl.hideTutoBox();
							break;
						}
						break;
						
					case "savgam":
						gC.gControl.salvaDati();
						break;
					
				default:
				break;
				}

				// After each action: if the action targeted the carried key and that key's value
				// is now 0, the item has been used up. The slot is then marked taken or, with no
				// slot, the carrier key is cleared. Example: "- key 1" while carrying key at value
				// 1.
				if ((split2[1]==carrier) && (SYLADOR.GameKeys.Valuei(split2[1],"value")==0))  {
					if (sC.currentSlot!=null) {
						sC.currentSlot.taken();
					} else {
						SYLADOR.GameKeys.Set("carrier",string.Empty,"value");	
					}
				}
			}
		}
	}

	public void preparePlaySound(float t) {
		// plasyEnteSound runs after t seconds through Invoke.
		Invoke("plasyEnteSound",t);
	}

	void plasyEnteSound() {
		if (entSound) entSound.slPlay();
	}

	void closeLastCloseUp() {
		if (sC.lastSelection!=null) {
			sC.lastSelection.tappedOut();
			sC.lastSelection=null;
		}
		// Cancels any other pending close, so a close-up shut now isn't closed again later.
		CancelInvoke("closeLastCloseUp");
	}

	public void externalCloseLastCloseUp(float tm) {
		Invoke("closeLastCloseUp",tm);
	}

	/// <summary>
	/// Called when the item held in the carrier key is dropped on this entity. Each tipo branch
	/// accepts or rejects the drop; branches that handle it clear carrier at the end, and NA,
	/// ITEMTAKE, GATE, URLOPEN and SWAP_ROTA do nothing.
	/// </summary>
	public void dragIn(sC scrCtrl) {

		switch (tipo) {
		case dt.tp.NA:
			break;

		case dt.tp.ITEMTAKE:
			break;

		// A drop on OBJCOMB is rejected in every case: the carried item goes back, then actfail
		// and txtfail run when present.
		case dt.tp.OBJCOMB: {

				string 	carrier=SYLADOR.GameKeys.Value("carrier","value");

				cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
				if (sC.currentSlot!=null) {
					sC.currentSlot.OnDragEnded(-1f);
					sC.currentSlot=null;
				} else {
					foreach (ente myEnte in sC.enti) {
						if (myEnte.id==carrier) {
							myEnte.posBack();
							sC.previousSelection=null;
							break;
						}
					}
				}

				if (tempData.String("actfail")!=string.Empty) {
					performActions("actfail");
				}
				if (tempData.String("txtfail")!=string.Empty) {
					gC.gControl.ttx.showText(babel.trd(tempData.String("txtfail")),"invback_faded");
				}

				carrier=string.Empty;
				SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
			}
			break;

		case dt.tp.GATE:
			break;

		case dt.tp.URLOPEN:
			break;

		case dt.tp.SWAP_ROTA_ROT: {

				// itr lists the accepted carrier ids, separated by commas or spaces.
				List<string> 	items=SYLADOR.GameKeys.Value(id,"itr").Split(new char[]{',',' '}, System.StringSplitOptions.RemoveEmptyEntries).ToList();

				if (items.Contains(SYLADOR.GameKeys.Value("carrier","value"))) {
					entSound.slPlay();
					foreach (ente myEnte in sC.enti) {
						if (myEnte.id==SYLADOR.GameKeys.Value("carrier","value")) {
							// Swaps home positions: this entity takes the carrier's opos and the
							// carrier gets this entity's current position, so the two posBack
							// calls move each into the other's place. Order 499 keeps this one in
							// front during the move.
							SYLADOR.GameKeys.Set(id,SYLADOR.GameKeys.Value(myEnte.id,"opos"),"opos");
							SYLADOR.GameKeys.Set(myEnte.id,trn.localPosition.ToString("f10"),"opos");
							swapPartner=myEnte;
							rende.sortingOrder=499;
							myEnte.posBack();
							posBack();
							// swapDone receives both entities, the carried one first.
							trn.parent.SendMessage("swapDone",new ente[]{myEnte,this},SendMessageOptions.DontRequireReceiver);
							break;
						}
					}
				} else {

					if (rotaswapNoRot && !draggable) {
						entRotSound.slPlay(.9f,1.1f);
					}

					if (sC.currentSlot!=null) {
						sC.currentSlot.OnDragEnded(-1f);
						sC.currentSlot=null;
					} else {
						foreach (ente myEnte in sC.enti) {
							if (myEnte.id==SYLADOR.GameKeys.Value("carrier","value")) {
								myEnte.posBack();
								break;
							}
						}
					}
				}

				SYLADOR.GameKeys.Set("carrier",string.Empty,"value");	
			}
			break;

		case dt.tp.ITEMREQ: {

				string 	carrier=SYLADOR.GameKeys.Value("carrier","value");
				cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

				// ITEMREQ needs the carrier id to equal itr exactly; on success the sound plays
				// and act runs.
				if (tempData.String("itr")==carrier)  {
					entSound.slPlay();
					performActions("act");
				} else {

					if (sC.currentSlot!=null) {
						sC.currentSlot.OnDragEnded(-1f);
						sC.currentSlot=null;
					} else {
						foreach (ente myEnte in sC.enti) {
							if (myEnte.id==carrier) {
								myEnte.posBack();
								sC.previousSelection=null;
								break;
							}
						}
					}

					if (tempData.String("actfail")!=string.Empty) {
						performActions("actfail");
					}
					if (tempData.String("txtfail")!=string.Empty) {
						gC.gControl.ttx.showText(babel.trd(tempData.String("txtfail")),"invback_faded");
					}
				}

				carrier=string.Empty;
				SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
			}
			break;

		case dt.tp.SWAP_ROTA:
			break;

		case dt.tp.OBJREQ: {
 
				string 	carrier=SYLADOR.GameKeys.Value("carrier","value");
				string 	targetToken=carrier;

				// Example: carrier "gem_2" gives targetToken "gem"; a carrier that splits into
				// nothing leaves it empty, and the drop is then ignored.
				if (dropperOneShot) {
					string[] carrieritems=carrier.Split(new char[]{'_'}, System.StringSplitOptions.RemoveEmptyEntries);
					if (carrieritems.Length>0) {
						targetToken=carrieritems[0];
					} else {
						targetToken=string.Empty;
					}
				}

				if ((carrier!=string.Empty) && (targetToken!=string.Empty)) {
					string[] 	req=SYLADOR.GameKeys.Value(id,"itr").Trim().Split(new char[]{',',' '}, System.StringSplitOptions.RemoveEmptyEntries);
					bool		delcarr=true;

					string		tok;

					if (dropperOneShot) {
						tok=targetToken;
					} else {
						tok=carrier;
					}

					// A match records gem_<id>_dropped in one-shot mode or <carrier>_dropped
					// otherwise, and stops the carried item from being sent back.
					foreach (string item in req) {
						if (item==tok) {
							if (dropperOneShot) {
								SYLADOR.GameKeys.Seti(item+"_"+id+"_dropped",1,"value");
							} else {
								SYLADOR.GameKeys.Seti(item+"_dropped",1,"value");
							}
							delcarr=false;
							break;
						}
					}

					cmlData tempData;

					if (delcarr) {

						//azzera carrier se non previsto quell'oggetto...
						if (sC.currentSlot!=null) {
							sC.currentSlot.OnDragEnded(-1f);
							sC.currentSlot=null;
						} else {
							foreach (ente myEnte in sC.enti) {
								if (myEnte.id==carrier) {
									myEnte.posBack();
									sC.previousSelection=null;
									break;
								}
							}
						}

						tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
						if (tempData.String("txtfail")!=string.Empty) {
							gC.gControl.ttx.showText(babel.trd(tempData.String("txtfail")),"invback_faded");
						}
					} else {
						//..sennò azzera se stesso
						entSound.slPlay();
						if (sC.currentSlot!=null) {
							sC.currentSlot.taken();
						} else {
							// Without a slot, the carried key's value drops to 0; in one-shot mode
							// this entity's own value is zeroed too.
							SYLADOR.GameKeys.Seti(carrier,0,"value");
						}
						if (dropperOneShot) {
							SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
							SYLADOR.GameKeys.Seti(id,0,"value");
						}
					}

					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
				}
			}
			break;

		case dt.tp.ITEMCONTAINERREQ: {
				
				// A drop that comes from a slot is returned and ignored; only a carried scene ente
				// can be placed here.
				if (sC.currentSlot!=null) {
					sC.currentSlot.OnDragEnded(-1f);
					sC.currentSlot=null;
					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
					return;
				} else {

					if (SYLADOR.GameKeys.isStringEmpty("carrier","value")) return;

					sC.previousSelection=null;

					string carrier=SYLADOR.GameKeys.Value("carrier","value");
					// crd holds a direction string; if it contains "left" the item is mirrored,
					// and the string is stored as the container's value.
					string istdir=SYLADOR.GameKeys.Value(carrier,"crd");

					ente carried=null;

					foreach (ente myEnte in sC.enti) {
						if (myEnte.id==carrier) {
							carried=myEnte;
							break;
						}
					}

					// A "left" direction mirrors the carried item horizontally, once only, if it
					// is not already flipped and the container is free to take it.
					if (istdir.Contains("left") && SYLADOR.GameKeys.isStringEmpty(id+"_contained","value")) {
						if (carried.transform.localScale.x>0) {
							carried.transform.localScale=new Vector3(carried.transform.localScale.x*-1,carried.transform.localScale.y,carried.transform.localScale.z);
						}
					}
					
					if ((carried!=null) && (carrier!=string.Empty) && (istdir!=string.Empty)) {

						// A container holds one item at a time: a non-empty value means it is
						// occupied, and the new item is sent back.
						string occupied=SYLADOR.GameKeys.Value(id+"_contained","value");

						if (occupied==string.Empty) {
							entSound.slPlay();
							// Snaps the item onto the container and restores its saved sorting
							// order.
							carried.trn.localPosition=trn.localPosition;
							carried.rende.sortingOrder=SYLADOR.GameKeys.Valuei(carrier,"olay");

							string oldCN=SYLADOR.GameKeys.Value(carrier,"cont");

							// Empties the container the item came from, so an item can move from
							// one container to another.
							if (oldCN!=string.Empty) {
								SYLADOR.GameKeys.Set(oldCN,string.Empty,"value");
							}

							SYLADOR.GameKeys.Set(id+"_contained",istdir,"value");					//presenza iti (itmcontainerreq) - memoria
							SYLADOR.GameKeys.Set(id+"_contained",carrier,"bring");					//quale iti (itmcontainerreq)
							SYLADOR.GameKeys.Set(carrier,id+"_contained","cont");					//in quale itmcontainerreq - memoria (per innesti multipli)
							SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
						} else if (carried!=null){
							SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
							carried.posBack();
						}
					} else if (carried!=null){
						SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
						carried.posBack();
					}
				}
			}
			break;

		case dt.tp.PILA: {
				
				if (sC.currentSlot!=null) {
					sC.currentSlot.OnDragEnded(-1f);
					sC.currentSlot=null;
					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
					return;
				} else {

					if (SYLADOR.GameKeys.isStringEmpty("carrier","value")) return;

					sC.previousSelection=null;
					
					string carrier=SYLADOR.GameKeys.Value("carrier","value");
					ente carried=null;
					
					foreach (ente myEnte in sC.enti) {
						if (myEnte.id==carrier) {
							carried=myEnte;
						}
					}

					string[] soluzioni=SYLADOR.GameKeys.Value(id,"sol").Split(new char[]{',',' '}, System.StringSplitOptions.RemoveEmptyEntries);
					int		tstk=SYLADOR.GameKeys.Valuei(id,"tstk");

					// An item is accepted only if its post equals poc+1, so items must arrive in
					// ascending post order.
					if ((SYLADOR.GameKeys.Valuei(carried.id,"post") == SYLADOR.GameKeys.Valuei(id,"poc")+1)) {

						if (carried!=null) carried.entSound.slPlay(); else entSound.slPlay();

						// The accepted item's value becomes 0, and the key named in its dest
						// becomes 1.
						SYLADOR.GameKeys.Set(carried.id,"0","value");
						SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(carried.id,"dest"),"1","value");
							
						// poc grows by one per accepted item and can't pass tstk+1.
						if (SYLADOR.GameKeys.Valuei(id,"poc") <= SYLADOR.GameKeys.Valuei(id,"tstk")) {
							SYLADOR.GameKeys.Add(id,1,"poc");
						}
							
						listaEnti.Add(carried);

						//elemento di aggancio cavo
						if ((SYLADOR.GameKeys.Valuei(id,"poc") == 0) && (SYLADOR.GameKeys.Value(id,"bckelem")!=string.Empty)) {
							SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"bckelem"),"1","value");
						}

						// The check runs once the last place is filled. Example with tstk 2: posts
						// 0, 1, 2 accepted in order take poc from -1 to 2 with three items held,
						// then each item's dest is compared with sol in the same order.
						if ((SYLADOR.GameKeys.Valuei(id,"poc") == tstk) && (listaEnti.Count==tstk+1) && (soluzioni.Length==tstk+1)) {

							if (SYLADOR.GameKeys.Value(id,"endelem")!=string.Empty) {
								SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"endelem"),"1","value");
							}

							//controllo soluzione
							bool giusta=true;
							for (int k=0; k <= tstk; k++) {
								if (soluzioni[k]!=SYLADOR.GameKeys.Value(listaEnti[k].id,"dest")) {
									giusta=false;
								}
							}

							if (giusta) {
								// The result is applied 0.25 s later: completePila if every dest
								// matched, resetPila otherwise.
								Invoke("completePila",0.25f);
							} else {
								Invoke("resetPila",0.25f);
							}
						}
						

					} else if (carried!=null){
						carried.posBack();
					}

					SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
				}
				
			}
			break;
		}
	}

	/// <summary>
	/// Returns the pile to its empty state: poc -1, so the next item must have post 0; bckelem,
	/// endelem and complelem keys set to 0 when named; each placed item gets value 1, is sent home
	/// and has its dest key set to 0.
	/// </summary>
	public void resetPila() {
		SYLADOR.GameKeys.Set(id,"-1","poc");
		if (SYLADOR.GameKeys.Value(id,"bckelem")!=string.Empty) {
			SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"bckelem"),"0","value");
		}
		if (SYLADOR.GameKeys.Value(id,"endelem")!=string.Empty) {
			SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"endelem"),"0","value");
		}
		if (SYLADOR.GameKeys.Value(id,"complelem")!=string.Empty) {
			SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"complelem"),"0","value");
		}

		listaEnti.ForEach((obj) => {
			SYLADOR.GameKeys.Set(obj.id,"1","value");
			obj.posBack();
			SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(obj.id,"dest"),"0","value");
		});

		listaEnti.Clear();
		// Cancels a pending delayed reset so it can't run a second time.
		CancelInvoke("resetPila");
	}
	
	void completePila() {
		if (SYLADOR.GameKeys.Value(id,"complelem")!=string.Empty) {
			SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"complelem"),"1","value");
		}
		// Marks the compltok key as 1; Start sets up the pile only while this key reads "0".
		SYLADOR.GameKeys.Set(SYLADOR.GameKeys.Value(id,"compltok"),"1","value");
		CancelInvoke("completePila");
	}

	/// <summary>
	/// Runs tact first, if trqr is set and all its terms hold, then branches on tipo.
	/// </summary>
	public void tapped(sC scrCtrl) {
		// ATTENTO! TRIGGERED DA TOKEN E TAPPED
		if ((SYLADOR.GameKeys.Value(id,"trqr")!=string.Empty) && checkANDtoken("trqr")) {
			performActions("tact");
		}

		switch (tipo) {

		case dt.tp.ITEMTAKE: 
			if (checkANDtoken("brqr")) {
				string itemstart="";
				gC.gControl.itemTake(this,scrCtrl.lastGesture.StartPosition,scrCtrl.scenaBase.position,itemstart);
				SYLADOR.GameKeys.Seti(id,0,"value");
				performActions("act");
				entSound.slPlay();
			} else {
				if (!SYLADOR.GameKeys.isStringEmpty(id,"txt")) {
					gC.gControl.ttx.showText(babel.trd(SYLADOR.GameKeys.Value(id,"txt")),"invback_faded");
				}
			}

			// entAltSound plays on every ITEMTAKE tap, whether or not the item was taken.
			entAltSound.slPlay();
			break;

		case dt.tp.OBJCOMB: {

				// An OBJCOMB tap opens the ente named in dest as a close-up; with no dest, nothing
				// happens.
				clupDest=SYLADOR.GameKeys.Value(id,"dest");

				if (string.IsNullOrEmpty(clupDest)) {
					return;
				}

				if (checkANDtoken("brqr")) {
					performActions("act");
				}						

				foreach (ente myEnte in sC.enti) {
					if (myEnte.id==clupDest) {
						sC.actLayer=myEnte.rende.sortingLayerID;
						sC.lastSelection=myEnte;

						// The target's y is set from the scene root's y before the animation
						// starts.
						myEnte.trn.localPosition=new Vector3(myEnte.trn.localPosition.x,-1*(trn.root.position.y*0.25f),myEnte.trn.localPosition.z);
						
						cmlData novaPosizione=SYLADOR.GameKeys.GetFirstNodeOfType(myEnte.id);
						// spos is this object's position, so the close-up grows out of it. For
						// epos, t=(aspect-1.33)/0.44 is clamped to 0..1 and picks an offset
						// between -0.30 and 2.25; aspect 1.77 gives 2.25, so epos.y =
						// -(rootY+2.25)*0.25.
						novaPosizione.Set("spos",trn.localPosition.ToString("f10"));
						novaPosizione.Set("epos",new Vector3( 
						                                     0,
						                                     -1*((trn.root.position.y+Mathf.Lerp(-0.30f,2.25f,(sC.cameraMain.aspect-1.33f)/0.44f))*0.25f),
						                                     0
						                                     ).ToString("f10"));														
						
						// The occluder is raised to order 99 while the close-up opens; fader sets
						// it back to -1 when the close-up closes.
						sC.occluder.sortingOrder=99;						
						myEnte.fade();
						myEnte.BroadcastMessage("popped",SendMessageOptions.DontRequireReceiver);

						return;
					}
				}
			}
			break;

		case dt.tp.GATE: 
			// Input is blocked before the transition scene loads.
			sC.noInput=true;
			performActions("act");
			entSound.slPlay();

			//visivo la variabile "valore dentro" + "gateDir" che viene settata come immagine statica in gc.load
			if (!isGate3D) {
				SYLADOR.GameKeys.Set("vuotadest",SYLADOR.GameKeys.Value(id,"dest"),"value");
				gC.gControl.load("vuota",scrCtrl);
			} else {
				SYLADOR.GameKeys.Set("tunneldest",SYLADOR.GameKeys.Value(id,"dest"),"value");
				gC.gControl.load("tunnel",scrCtrl);
			}
			break;

		case dt.tp.ITEMREQ: {

				cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
				// An empty itr needs no item, so a tap alone succeeds; otherwise the tap only
				// plays entAltSound and shows a hint.
				if (tempData.String("itr")==string.Empty) {
					entSound.slPlay();
					performActions("act");
				} else {
					
					entAltSound.slPlay();

					if (tempData.String("txt")!=string.Empty) {
						// When txalrq is set, its terms choose between txt (all terms hold) and
						// txtalt.
						if (tempData.String("txalrq")!=string.Empty) {

							if (checkANDtoken("txalrq")) {
								gC.gControl.ttx.showText(babel.trd(tempData.String("txt")),"invback_faded");
							} else {
								if (tempData.String("txtalt")!=string.Empty) {
									gC.gControl.ttx.showText(babel.trd(tempData.String("txtalt")),"invback_faded");
								}
							}

						} else {
							gC.gControl.ttx.showText(babel.trd(tempData.String("txt")),"invback_faded");
						}
					}
				}
			}
			break;

		case dt.tp.SPRITEICON: {
				gC.gControl.hitemtake(this,scrCtrl.lastGesture.StartPosition);
				// Value 0 marks the icon as taken.
				SYLADOR.GameKeys.Seti(id,0,"value");
				entSound.slPlay();
				break;
			}

		case dt.tp.SWAP_ROTA:
			if (checkANDtoken("brqr")) {
				if (!SYLADOR.GameKeys.isStringEmpty(id,"txt")) {
					gC.gControl.ttx.showText(babel.trd(SYLADOR.GameKeys.Value(id,"txt")),"invback_faded");
				}
				performActions("act");
			} else {
				if (!SYLADOR.GameKeys.isStringEmpty(id,"btxt")) {
					gC.gControl.ttx.showText(babel.trd(SYLADOR.GameKeys.Value(id,"btxt")),"invback_faded");
				}
			}

			entSound.slPlay();
			break;


		case dt.tp.SWAP_ROTA_ROT:

			if (rotaswapNoRot) {
				if (!draggable) {
					entRotSound.slPlay(.9f,1.1f);
				}
			} else {
				if (!rotaswapInRotation) {
					StartCoroutine("doRotswapROT");
				}
			}
			break;

		case dt.tp.OBJREQ: {

				cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
				if (tempData.String("txttap")!=string.Empty) {
					gC.gControl.ttx.showText(babel.trd(tempData.String("txttap")),"invback_faded");
					entAltSound.slPlay();
				}
			}
			break;

		}
	}

	/// <summary>
	/// Turns 90 degrees over about 0.2 s, since i rises by 5 per second. It then snaps to the
	/// nearest multiple of 90 and restores olay before the parent checks the layout.
	/// </summary>
	IEnumerator doRotswapROT() {
		rotaswapInRotation=true;
		entRotSound.slPlay();
		float rot_origine=trn.localEulerAngles.z;
		float rot_end=rot_origine+90;
		rende.sortingOrder=500;

		for (float i=0; i <= 1; i+=(Time.deltaTime*5)) {
			trn.localEulerAngles=new Vector3(trn.localEulerAngles.x,trn.localEulerAngles.y,Mathf.Lerp(rot_origine,rot_end,i));
			yield return new WaitForEndOfFrame();
		}

		trn.localEulerAngles=new Vector3(trn.localEulerAngles.x,trn.localEulerAngles.y,rot_end);
		rot_origine=trn.localEulerAngles.z;
		// Example: a turn from 270 ends at 360, which is not above 360 and stays; an angle that
		// drifted to 179.6 rounds to 180.
		if (rot_origine>360) rot_origine-=360;

		trn.localEulerAngles=new Vector3(trn.localEulerAngles.x,trn.localEulerAngles.y,Mathf.RoundToInt(rot_origine/90)*90);

		rende.sortingOrder=SYLADOR.GameKeys.Valuei(id,"olay");
		yield return new WaitForEndOfFrame();
		if (tipo == dt.tp.SWAP_ROTA_ROT) {
			trn.parent.SendMessage("checkROTSWAP",this,SendMessageOptions.DontRequireReceiver);
		}

		rotaswapInRotation=false;
		StopCoroutine("doRotswapROT");

	}

	/// <summary>
	/// Closes this close-up: cancels a pending timed close, resets sC.actLayer and calls fade,
	/// which runs fader's closing path while value is 1.
	/// </summary>
	public void tappedOut() {
		CancelInvoke("closeLastCloseUp");
		sC.actLayer=0;
		fade();
	}

	/// <summary>
	/// Copies posOff and posPOff into sC.iconaOff and sC.iconaPivotOff, using zero when a field is
	/// empty; an entity without an entry leaves both unchanged.
	/// </summary>
	public void setIconaOff() {
		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);
		if (tempData!=null) {
			if (tempData.String("posOff")!=string.Empty) {
				sC.iconaOff=tempData.Vector("posOff");
			} else {
				sC.iconaOff=Vector3.zero;
			}
			if (tempData.String("posPOff")!=string.Empty) {
				sC.iconaPivotOff=tempData.Vector("posPOff");
			} else {
				sC.iconaPivotOff=Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Saves the current angle as rotOrg and turns the object to rotOff; doPosBack later turns it
	/// back to rotOrg.
	/// </summary>
	public void alignRot() {
		if (!ruotaInDrag) return;

		SYLADOR.GameKeys.Setf(id,trn.localEulerAngles.z,"rotOrg");
		StartCoroutine("doAlignRot");
	}
	
	IEnumerator doAlignRot() {
		float dRot=SYLADOR.GameKeys.Valuef(id,"rotOff");
		Vector3 locEulAng=trn.localEulerAngles;

		for (float i=0; i <= 1; i+=(Time.deltaTime*5)) {

			// LerpAngle takes the shorter way round, so a turn from 350 to 10 passes through 0.
			trn.localEulerAngles=new Vector3(locEulAng.x,locEulAng.y,Mathf.LerpAngle(locEulAng.z,dRot,i));
			yield return new WaitForEndOfFrame();
			
		}

		trn.localEulerAngles=new Vector3(locEulAng.x,locEulAng.y,dRot);
		yield return new WaitForEndOfFrame();
		StopCoroutine("doAlignRot");
	}

	/// <summary>
	/// Starts the trip home: clears the carrier key and icon offset, stops any alignment turn, and
	/// frees any container holding this item.
	/// </summary>
	public void posBack() {

		sC.iconaOff=Vector3.zero;
		SYLADOR.GameKeys.Set("carrier",string.Empty,"value");
		StopCoroutine("doAlignRot");

		string containedName=SYLADOR.GameKeys.Value(id,"cont");
		if (containedName!=string.Empty) {
			SYLADOR.GameKeys.Set(containedName,string.Empty,"value");
			SYLADOR.GameKeys.Set(containedName,string.Empty,"bring");
			SYLADOR.GameKeys.Set(id,string.Empty,"cont");

			// An item mirrored by a "left" container (scale x -1) swaps crd and crdb back and is
			// unmirrored.
			if (trn.localScale.x==-1) {

				//se ruotato invertito...ri-inversione alta e bassa
				string crd=SYLADOR.GameKeys.Value(id,"crd");
				string crdb=SYLADOR.GameKeys.Value(id,"crdb");
				SYLADOR.GameKeys.Set(id,crd,"crdb");
				SYLADOR.GameKeys.Set(id,crdb,"crd");
				trn.localScale=new Vector3(trn.localScale.x*-1,trn.localScale.y,trn.localScale.z);
			}
		}

		StartCoroutine("doPosBack");
	}

	/// <summary>
	/// Eases from the current position to opos; without a saved opos the object doesn't move.
	/// </summary>
	IEnumerator doPosBack() {
		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		Vector3 spos=trn.localPosition;
		Vector3 locEulAng=trn.localEulerAngles;
		
		if ((tempData!=null) && (tempData.String("opos")!=string.Empty)) {
			Vector3 epos=tempData.Vector("opos");
			float	dRot=tempData.Float("rotOrg");
			
			// mult sets the speed: 3 takes about 0.33 s, and trips shorter than 2 units use 9,
			// about 0.11 s.
			float	mult=3;
			if (Vector3.Distance(spos,epos)<2) {
				mult=9;
			}
			
			for (float i=0; i <= 1; i+=(Time.deltaTime*mult)) {
				float idx=Mathf.SmoothStep(0f,1f,i);
				trn.localPosition=Vector3.Lerp(spos,epos,idx);
				
				if (ruotaInDrag) {
					trn.localEulerAngles=new Vector3(locEulAng.x,locEulAng.y,Mathf.LerpAngle(locEulAng.z,dRot,i));
				}
				
				yield return new WaitForEndOfFrame();
			}
			
			entSound.slPlay();
			
			trn.localPosition=epos;
			if (ruotaInDrag) {
				trn.localEulerAngles=new Vector3(locEulAng.x,locEulAng.y,dRot);
			}

			// The sorting order goes back to olay only on arrival, so the item stays in front
			// during the trip.
			rende.sortingOrder=SYLADOR.GameKeys.Valuei(id,"olay");
			yield return new WaitForEndOfFrame();

			if (swapPartner!=null) {
				swapPartner.rende.sortingOrder=SYLADOR.GameKeys.Valuei(swapPartner.id,"olay");
				swapPartner=null;
			}

			// The SWAP_ROTA_ROT parent re-checks its layout after each return.
			if (tipo == dt.tp.SWAP_ROTA_ROT) {
				trn.parent.SendMessage("checkROTSWAP",this,SendMessageOptions.DontRequireReceiver);
			}
		}
		StopCoroutine("doPosBack");
	}

	public void standOut() {
		// Each standOut variant spawns a prefab taken from gC and detaches it from any parent
		// before calling showOut.
		standOutP new_obj=Instantiate(gC.partHere2) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOut(this);
	}

	public static void standOut(Vector3 pos) {
		standOutP new_obj=Instantiate(gC.partHere) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOut(pos);
	}

	public static void standOutFromTo(slot from,ente to) {
		standOutP new_obj=Instantiate(gC.partHere) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOut(from,to);
	}

	public static void standOutFromTo(slot from,slot to) {
		standOutP new_obj=Instantiate(gC.partHere) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOut(from,to);
	}

	public static void standOutFromTo(ente from,ente to) {
		standOutP new_obj=Instantiate(gC.partHere) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOut(from,to);
	}

	public static void standOutFromToCombiner(slot from) {
		standOutP new_obj=Instantiate(gC.partHere) as standOutP;
		new_obj.transform.parent=null;
		new_obj.showOutToCombiner(from);
	}

	public void reveal(bool dir) {

		// Skipped while inactive, because Unity can't start a coroutine on an inactive object.
		if (!gameObject.activeInHierarchy) {
			return;
		}

		if (dir) {
			StartCoroutine("revealIn");
		} else {
			StartCoroutine("revealOut");
		}
	}

	IEnumerator revealIn() {
		if (fspeed > 0) {
			// Starts at alpha 0 and rises to 1; the collider comes back on only at the end.
			rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,0);

			for (float i=0; i <= 1; i+=(Time.deltaTime*fspeed)) {
				rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,i);
				yield return new WaitForEndOfFrame();
			}
		}
		
		rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,1);
		if (rende.collider2D) rende.collider2D.enabled=true;

		StopCoroutine("revealIn");
	}

	IEnumerator revealOut() {
		// The collider is turned off first so a fading object can't be tapped; the object ends
		// hidden and deactivated.
		if (rende.collider2D) rende.collider2D.enabled=false;

		if (fspeed > 0) {
			rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,1);
			
			for (float i=1; i >= 0; i-=(Time.deltaTime*fspeed)) {
				rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,i);
				yield return new WaitForEndOfFrame();
			}
		}

		StopCoroutine("revealOut");
		rende.color=new Color(rende.color.r,rende.color.g,rende.color.b,0);
		gameObject.SetActive(false);
	}

	public void fade() {

		// Won't start while a close-up animation is running; input stays blocked until fader
		// finishes.
		if (fadeInProgress) {
			return;
		}

		fadeInProgress=true;
		StartCoroutine("fader");
		sC.noInput=true;
	}

	/// <summary>
	/// A value of 0 means closed: the object opens, growing from 0.01 to clupsiz (0.75 if unset)
	/// while moving from spos to epos over about 0.5 s. A value of 1 closes along the same path in
	/// reverse. At the end value flips and spos and epos swap, so the saved pair describes the next
	/// move.
	/// </summary>
	IEnumerator fader() {

		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		float 	cSiz=tempData.Float("clupsiz");
		if (cSiz==0) cSiz=.75f;

		Vector3	spos=tempData.Vector("spos");
		Vector3	epos=tempData.Vector("epos");
		
		Vector3 sVec=.01f*Vector3.one;
		Vector3 eVec=cSiz*Vector3.one;

		if (SYLADOR.GameKeys.Valuei(id,"value")==0) {

			entSound.slPlay();
			gC.gControl.playAppear();

			for (float i=0; i <= 1; i+=(Time.deltaTime*2)) {
				float idx=Mathf.SmoothStep(0f,1f,i);
				// Occluder alpha reaches 0.75 in the first third of the opening, because i is
				// tripled.
				float jdx=Mathf.SmoothStep(0f,0.75f,i*3f);

				trn.localPosition=Vector3.Lerp(spos,epos,idx);
				trn.localScale=Vector3.Lerp(sVec,eVec,idx);
				
				sC.occluder.color=new Color(1,1,1,jdx);
				yield return new WaitForEndOfFrame();
			}

			//NB: con clup a 0.75, bastano solo i 2 steps in applicazione
			sC.occluder.color=new Color(1,1,1,0.75f);

			trn.localPosition=epos;
			trn.localScale=eVec;

			sC.clupScale=cSiz;

			yield return new WaitForEndOfFrame();
			// clupSwitch(true) runs after one frame at full size, and the final pose is applied
			// again after it.
			gC.gControl.clupSwitch(true);

			trn.localPosition=epos;
			trn.localScale=eVec;

			yield return new WaitForEndOfFrame();
		} else {

			gC.gControl.playDisappear();
			gC.gControl.ttx.goAway();

			BroadcastMessage("popUpOutBegin",SendMessageOptions.DontRequireReceiver);

			for (float i=1; i >= 0; i-=(Time.deltaTime*2)) {
				float idx=Mathf.SmoothStep(1f,0f,i);
				// While closing, occluder alpha falls with i from 0.75 to 0.
				float jdx=Mathf.SmoothStep(0f,0.75f,i);

				trn.localPosition=Vector3.Lerp(spos,epos,idx);
				trn.localScale=Vector3.Lerp(eVec,sVec,idx);
				sC.occluder.color=new Color(1,1,1,jdx);
				yield return new WaitForEndOfFrame();
			}

			sC.occluder.color=new Color(1,1,1,0);

			trn.localPosition=epos;
			trn.localScale=sVec;

			sC.clupScale=1;

			yield return new WaitForEndOfFrame();
		}

		// Flips value between 0 and 1.
		SYLADOR.GameKeys.Seti(id,1-SYLADOR.GameKeys.Valuei(id,"value"),"value");

		SYLADOR.GameKeys.Set(id,epos.ToString("f10"),"spos");
		SYLADOR.GameKeys.Set(id,spos.ToString("f10"),"epos");

		// Now closed: the occluder drops back, close-up mode switches off and children are told
		// popUpOut.
		if (SYLADOR.GameKeys.Valuei(id,"value")==0) {
			sC.occluder.sortingOrder=-1;
			gC.gControl.clupSwitch(false);
            BroadcastMessage("popUpOut",SendMessageOptions.DontRequireReceiver);
		} else {
            BroadcastMessage("popUpIn",SendMessageOptions.DontRequireReceiver);
		}

		fadeInProgress=false;
		StopCoroutine("fader");
		sC.noInput=false;

		// End actions run after the animation, with input unblocked.
		if (checkANDtoken("erqr")) {
			performActions("eact");
		}
	}

	public void fakePopOut() {

        // Does the closing side effects without fader: children are notified, end actions run and
        // close-up mode switches off. value, spos and epos stay unchanged; the shrink runs only
        // when not disabled and no fade is running.
        BroadcastMessage("popUpOut",SendMessageOptions.DontRequireReceiver);

		if (checkANDtoken("erqr")) {
			performActions("eact");
		}

		gC.gControl.clupSwitch(false);

		BroadcastMessage("popUpOutBegin",SendMessageOptions.DontRequireReceiver);

		if (!noFakePopOut && !fadeInProgress) {
			StartCoroutine("fakeFader");
		}
	}

	IEnumerator fakeFader() {

		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		float	cSiz=tempData.Float("clupsiz");
		if (cSiz==0) cSiz=.75f;

		Vector3 sVec=.01f*Vector3.one;
		Vector3 eVec=cSiz*Vector3.one;

		// Each step waits three frames while i falls by half a frame's time, so the shrink lasts
		// about six seconds.
		for (float i=1; i >= 0; i-=(Time.deltaTime*.5f)) {

			float idx=Mathf.SmoothStep(1f,0f,i);
			trn.localScale=Vector3.Lerp(eVec,sVec,idx);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

		}

		fadeInProgress=false;
		StopCoroutine("fakeFader");
	}

	//fade istantaneo (transizioni)
	public void quickCloseDown() {

		// Does fader's end bookkeeping at once: flips value, swaps spos and epos, hides the
		// occluder, moves the object to (100,100,100) and resets clupScale and close-up mode.
		cmlData tempData=SYLADOR.GameKeys.GetFirstNodeOfType(id);

		Vector3	spos=tempData.Vector("spos");
		Vector3	epos=tempData.Vector("epos");
		
		SYLADOR.GameKeys.Seti(id,1-SYLADOR.GameKeys.Valuei(id,"value"),"value");

		SYLADOR.GameKeys.Set(id,epos.ToString("f10"),"spos");
		SYLADOR.GameKeys.Set(id,spos.ToString("f10"),"epos");

		sC.occluder.color=new Color(1,1,1,0);
		sC.occluder.sortingOrder=-1;

		trn.localPosition=100*Vector3.one;
		
		sC.clupScale=1;

		fadeInProgress=false;

		gC.gControl.clupSwitch(false);
	}
}
