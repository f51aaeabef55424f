/*
 * Handles touch input for a 2D scene. It subscribes to tap, pinch and drag recognizers and to a
 * key event. Each touch is hit-tested with 2D raycasts that keep the collider whose renderer has
 * the highest sortingOrder, and the result goes to that object's ente component. On each level
 * load, apart from a fixed list of loader levels, it finds the object tagged "plane" and scales it
 * to fill the screen's width or height. It then stores the default position and clamp area, runs
 * the level's "act" actions, and shows or hides entities from UDEA.GameKeys values. Pinch moves
 * between that fitted scale and maxscale through coroutines, and static flags such as noInput,
 * pinching, inZoom and enteInDrag decide which gestures are handled.
 */
using UnityEngine;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

public class sC : MonoBehaviour {
	
	public float sens=0.01f;
	/// <summary>
	/// Fraction of Screen.height that OnLevelWasLoaded adds above the plane's lower edge when
	/// computing defScenaPos.
	/// </summary>
	public float offperc;
	/// <summary>
	/// localScale reached by pinchIn and setMaxZoom; the fitted scale scenaScale is the other end
	/// of the zoom.
	/// </summary>
	public float maxscale=2.0f;
	public float pinchScaleFactor=0.02f;
	/// <summary>
	/// Every ente under the plane, refilled on each level load; OnKeyEventHappened and the "sound"
	/// action walk this array.
	/// </summary>
	public static ente[] enti;
	public static int actLayer;
	public static List<cmlData> inventory = new List<cmlData>();
	public static bool started=false;
	public static bool noInput=false;
	public static bool inDragging=false;
	public static bool isGuiDrag=false;
	public static bool gameRunning=false;
	public static bool minigameDrag=false;
	public static bool doDebug=false;
	public static bool pinching=false;
	public static bool enteInDrag=false;
	public static bool noPinch=false;
	public static bool noMiniSkip=false;
	public static bool doChangeCursor=true;
	public static bool tutoOpen=false;
	public static ente lastSelection;
	public static ente currentSelection;
	public static ente previousSelection;
	public static SpriteRenderer occluder;
	public static float clupScale=1.0f;
	public static Vector3 iconaOff=Vector3.zero;
	public static Vector3 iconaPivotOff=Vector3.zero;
	public static slot currentSlot;
	
	//guiOps
	public dfControl guiPanel;
	public dfGUIManager guiMan;
	
	public static Camera cameraMain;
	public static AudioListener audioListener;
	
	public bool mostraMessaggiDiDebug=true;
	public SystemLanguage DefaultLanguage;
	public static string defaultLang;
	public static string sysLang;
	public bool forzaLinguaDiDefault=false;
	public Transform theCurs;
	public ParticleSystem thePart;

	public Vector2 cursorHotSpot=new Vector2(13f,7f);

	
	public Texture2D[] cursori;
	
	[HideInInspector]
	public Transform scenaBase;
	[HideInInspector]
	public TapGesture lastGesture;
	[HideInInspector]
	public float currentSceneScale;
	/// <summary>
	/// Static copy of currentSceneScale; drag code multiplies iconaOff by it when no slot is
	/// active.
	/// </summary>
	public static float currentSceneScaleFactor;
	[HideInInspector]
	public float scenaScale;
	
	[HideInInspector]
	public Vector3 oldInputPos;
	[HideInInspector]
	public Vector3 inputPos;
	/// <summary>
	/// World offset equal to 10 mm of screen height, added to the finger position while dragging so
	/// the carried object sits above the finger.
	/// </summary>
	[HideInInspector]
	public Vector3 toccoOff;
	
	private Renderer scenaRend;
	
	private float estensioneScena;
	private float destinationSceneScale;
	private float zoomReq=0;
	private float dragStartTime;
	private float tempoTempCalc;
	
	private bool inPan=false;
	private bool inZoom=false;
	private bool pinched=false;
	
	private Vector3 deltaInputPan;
	
	private Vector3 zoomedScenaPos;
	private Vector3 defScenaPos;
	private Vector3 currentScenaPos;
	
	/// <summary>
	/// Holds bounds min.x, min.y, max.x, max.y of the plane at fitted scale, captured once per
	/// level and used as fixed limits by clampX and clampY.
	/// </summary>
	private Vector4 areaSchermo;

	private ente enteObj;
	private int idxCurs=0;
	/// <summary>
	/// -1 means no drag finger is tracked; Updated and Ended phases from any other finger are
	/// ignored.
	/// </summary>
	private int dragFingerIndex = -1;
	private GameObject tempGobj;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private RaycastHit2D[] hitOver;
	private RaycastHit2D hitterOver;
	private ente enteHitOver;

	public static sC screenController;
	
	public suggeRandom suggeHandler;
	public static musicManager mM;
	static Dictionary<string, int> ot;
	
	/// <summary>
	/// Needs Camera.main and an object tagged "occluder" at startup; the occluder starts fully
	/// transparent.
	/// </summary>
	private void Awake(){
		screenController=this;
		idxCurs=0;
		Screen.showCursor=false;
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		suggeHandler = GetComponent<suggeRandom>();
	    DontDestroyOnLoad(transform.gameObject);
		cameraMain=Camera.main;
		audioListener=cameraMain.GetComponent<AudioListener>();
		inZoom=false;
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		lastSelection=null;
		actLayer=0;
		defaultLang=DefaultLanguage.ToString();
		occluder=(GameObject.FindWithTag("occluder")).GetComponent<SpriteRenderer>();
		occluder.color=new Color(1,1,1,0);
		doDebug=mostraMessaggiDiDebug;
	}
	
	private void Start () {
		
		// 10*dpi/25.4 is the pixel count of 10 mm, since an inch is 25.4 mm; at 254 dpi that is
		// 100 px. Only the y part of the world difference is kept.
		toccoOff = scrToWptn(new Vector3(0,10f*Screen.dpi/25.4f,0))-scrToWptn(new Vector3(0,0,0));
		toccoOff.x=0;
		toccoOff.z=0;

		// Handlers added here are removed in OnDestroy; the recognizer and detector components
		// must be on this same GameObject.
		CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
		
		GetComponent<TapRecognizer>().OnGesture += OnTap;
		GetComponent<PinchRecognizer>().OnGesture += OnPinch;
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
		
		GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp;
		
		mM=GameObject.Find("managerMusica").GetComponent<musicManager>();
		
	}
	
	/// <summary>
	/// Reads the node's "value" string and looks up the int key "skipminis_" plus that string; for
	/// a value "hard" the key is "skipminis_hard", and -1 there sets noMiniSkip.
	/// </summary>
	public void reSetDifficulty(cmlData difficol){
		if (difficol.Int("skipminis_"+difficol.String("value"))==(-1)){
			noMiniSkip=true;
		}else{
			noMiniSkip=false;
		}
		difficol=null;
	}

	void OnLevelWasLoaded(int level)
	{
		started=false;
		//qui viene eseguita ad ogni caricamento di scenario
		string name=Application.loadedLevelName;

		// For these levels the method returns before setup, so started stays false and the
		// previous flags and scene data are kept.
		if (name=="preloader" || name=="loader" || name=="tunnel" || name=="vuota" || 
			name=="testa" || name=="coda" || name== "loadmain"){return;}
		noInput=false;
		pinching=false;
		pinched=false;
		gameRunning=false;
		noPinch=false;
		
		reSetDifficulty(UDEA.GameKeys.GetFirstNodeOfType("difficulty"));
		
		scenaBase=(GameObject.FindWithTag("plane")).transform;
		enti=scenaBase.GetComponentsInChildren<ente>();
		scenaRend= scenaBase.renderer;
		// Aspect 1.25 or narrower fits the plane's screen height to Screen.height, otherwise its
		// width to Screen.width. A plane 400 px tall as loaded on an 800 px screen gives
		// scenaScale 2.
		if (cameraMain.aspect<=1.25){
			estensioneScena=wrldToSptn(scenaRend.bounds.max).y-wrldToSptn(scenaRend.bounds.min).y;
			scenaScale=Screen.height / estensioneScena;
		}else{
			estensioneScena=wrldToSptn(scenaRend.bounds.max).x-wrldToSptn(scenaRend.bounds.min).x;
			scenaScale=Screen.width/ estensioneScena;
		}
		destinationSceneScale=scenaScale;
		currentSceneScaleFactor = currentSceneScale = scenaScale;
		scenaBase.localScale= new Vector3(scenaScale,scenaScale,1);
		// Keeps x and z and sets y from the screen offset between the plane's pivot and its lower
		// bound plus offperc of the screen height, so the lower edge lands that far above the
		// screen bottom.
		currentScenaPos=defScenaPos=new Vector3(scenaBase.position.x,scrToWptn(wrldToSptn(scenaBase.position) - wrldToSptn(scenaRend.bounds.min)+new Vector3(0,Screen.height*offperc,0)).y,scenaBase.position.z);	
		scenaBase.position=defScenaPos;
		// Taken after scaling and positioning, so the clamp limits describe the fitted layout.
		areaSchermo=new Vector4(scenaRend.bounds.min.x,scenaRend.bounds.min.y,scenaRend.bounds.max.x,scenaRend.bounds.max.y);
		
		performActions(Application.loadedLevelName);

		// Type none is left alone. Other non-piece entities are hidden when "value" is 0 and shown
		// when it is not, unless "inerte" is 1, which leaves them as they are. Pieces with value 0
		// are moved to local (100,100,100).
		foreach (ente e in enti){
			if (e.tipo!=dt.tp.none){
				if (e.tipo!=dt.tp.piece){
					if (UDEA.GameKeys.Valuei(e.id,"value")==0){
						e.gameObject.SetActive(false);
					}else if(UDEA.GameKeys.Valuei(e.id,"inerte")!=1){
						e.gameObject.SetActive(true);
					}
				}else{
					if (UDEA.GameKeys.Valuei(e.id,"value")==0){
						e.transform.localPosition=100*Vector3.one;
					}
				}
			}
		}
		started=true;

	}
	
	public void OnTap(TapGesture gesture){
		gC.cursorOverride=false;
		// Taps are dropped while any pinch, zoom, drag or overlay is in progress. enteInDrag stays
		// true for 0.1 s after a drag ends, which blocks the tap that release produces.
		if (noInput || pinching || inZoom || inDragging || enteInDrag || gameRunning || (gC.overlayOps)){return;}
		// A focused GUI control takes the tap and clears the guiOps flag.
		if ((dfGUIManager.ActiveControl)!=null){
			gC.guiOps=false;
			return;
		}
		gC.gControl.forceCloseTaskNotify();
		gC.gControl.closeTaskList();
		gC.gControl.ttx.goAway();
		hit=Physics2D.RaycastAll(scrToWptn(gesture.Position), Vector2.zero);
		if (hit.Length<=0){return;}
		
		// Keeps the hit with the highest sortingOrder; on ties the earliest hit in the array wins.
		hitter=hit[0];
		
		foreach(RaycastHit2D h in hit){
			if (h.collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder){
				hitter=h;
			}
		}
		// With a tutorial open, tapping a tutorBlock shows the box again and tapping anything else
		// hides it.
		if (tutoOpen){
			tutorBlock tb=hitter.transform.GetComponent<tutorBlock>();
			if (tb==null){
				gC.gControl.hideTutoBox();
			}else{
				gC.gControl.reShowTutoBox();
			}
		}
		// guiOps is a one-shot flag meaning the GUI already used this tap; it is cleared instead
		// of selecting.
		if (!gC.guiOps){
			currentSelection=hitter.transform.GetComponent<ente>();
			if (lastSelection!=null){
				// With a selection open, tapping "area_chiusura" closes it and returns early,
				// which also skips the help handling below.
				if (hitter.transform.name=="area_chiusura" && !pinching){
					lastSelection.tappedOut();
					lastSelection=null;
					return;
				}
			}
			if (currentSelection is ente && !pinching){
				// Puts the particle effect 500 sorting orders above the tapped ente's renderer, on
				// the same layer, and restarts it at the tap point.
				thePart.renderer.sortingLayerID=currentSelection.rende.sortingLayerID;
				thePart.renderer.sortingOrder=currentSelection.rende.sortingOrder+500;
				thePart.Stop();
				thePart.Clear();
				theCurs.position=scrToWptn(gesture.Position);
				thePart.Play();
				lastGesture=gesture;
				// When zoomed in, tapping these types snaps back to fitted scale before the ente
				// gets the tap.
				if (pinched){
					if (currentSelection.tipo==dt.tp.temaPannello || currentSelection.tipo==dt.tp.temaMarker || currentSelection.tipo==dt.tp.temaNota){
						setMinZoom();
					}
				}
				currentSelection.tapped(this);
			}
		}else{
			gC.guiOps=false;
		}
		// helpOps works like guiOps; when it is not set, a zoomed help view is closed.
		if (!gC.helpOps){
			if (gC.helpZoomed){
				gC.gControl.helpZoomOut();
			}
		}else{
			gC.helpOps=false;
		}
	}
	
	public void OnPinch(PinchGesture gesture){
		if (noInput || noPinch || gC.overlayOps){
			return;
		}
		// Only Started and Ended act. Spreading fingers (delta of 0 or more) zoom in from fitted
		// scale, pinching them together zooms out from maxscale, and nothing happens while a zoom
		// coroutine runs.
		if (gesture.Phase==ContinuousGesturePhase.Started){
			pinching=true;
			if (!pinched && !inZoom && gesture.Delta.Centimeters()>=0f){
				oldInputPos=scenaBase.position;
				inputPos=scrToWptn(gesture.Position);
				// The coroutines are started by name so these string StopCoroutine calls can
				// cancel them.
				StopCoroutine("pinchOut");
				StopCoroutine("pinchIn");
				StartCoroutine("pinchIn");
			}else if (pinched && !inZoom && gesture.Delta.Centimeters()<0f){
				StopCoroutine("pinchIn");
				StopCoroutine("pinchOut");
				StartCoroutine("pinchOut",4f);
			}
		}else if (gesture.Phase==ContinuousGesturePhase.Ended){
			CancelInvoke("pinchEnd");
			// pinching is cleared 0.1 s after release, so a tap that fires right after the pinch
			// is ignored.
			Invoke("pinchEnd",0.1f);
		}
	}

	/// <summary>
	/// Zooms in toward the world point newpos as if the user pinched; it does nothing when already
	/// zoomed, zooming or pinching.
	/// </summary>
	public void autoPinchIn(Vector3 newpos){
		if (noPinch || pinching || pinched || inZoom){return;}
		pinching=true;
		oldInputPos=scenaBase.position;
		inputPos=newpos;
		StopCoroutine("pinchOut");
		StopCoroutine("pinchIn");
		StartCoroutine("pinchIn");
	}

	/// <summary>
	/// pinchEnd clears pinching after 1.5 s. With speed 1.5 the zoom-out loop runs about 0.67 s.
	/// </summary>
	public void autoPinchOut(){
		if (!pinched || inZoom || noPinch){return;}
		StopCoroutine("pinchIn");
		StopCoroutine("pinchOut");
		CancelInvoke("pinchEnd");
		Invoke("pinchEnd", 1.5f);
		StartCoroutine("pinchOut",1.5f);
	}

	void pinchEnd(){
		pinching=false;
		CancelInvoke("pinchEnd");
	}
	
	/// <summary>
	/// t grows by 2 per second, so the zoom takes about half a second with SmoothStep easing.
	/// </summary>
	IEnumerator pinchIn(){
		inZoom=true;
		float startScale=currentSceneScale;
		float t=0;
		while(t<=1){
			currentSceneScale=Mathf.SmoothStep(startScale,maxscale,t);
			currentSceneScaleFactor = currentSceneScale;
			scenaBase.localScale = new Vector3(currentSceneScale, currentSceneScale, 1);
			// Shifts the plane against the focus point in proportion to the added scale, so that
			// point stays near its screen spot. With scenaScale 1, maxscale 2, focus (3,1) and
			// start (0,0), the final position is (-3,-1) before clamping.
			scenaBase.position = oldInputPos - inputPos * (currentSceneScale - scenaScale);
			scenaBase.position = new Vector3(clampX(scenaBase.position.x),clampY(scenaBase.position.y), scenaBase.position.z);
			yield return new WaitForEndOfFrame();
			t+=Time.deltaTime*2f;
		}
		// The loop can stop with t just below 1, so the final scale and position are set exactly
		// here before pinched is set.
		currentSceneScale=maxscale;
		currentSceneScaleFactor = currentSceneScale;
		scenaBase.localScale = new Vector3(currentSceneScale, currentSceneScale, 1);
		scenaBase.position = oldInputPos - inputPos * (currentSceneScale - scenaScale);
		scenaBase.position = new Vector3(clampX(scenaBase.position.x),clampY(scenaBase.position.y), scenaBase.position.z);
		pinched=true;
		inZoom=false;
		StopCoroutine("pinchIn");
	}
	
	/// <summary>
	/// Linear zoom back to scenaScale while the position goes from where it was to defScenaPos; the
	/// default speed 4 takes about 0.25 s.
	/// </summary>
	IEnumerator pinchOut(float speed=4f){
		inZoom=true;
		float startScale=currentSceneScale;
		oldInputPos=scenaBase.position;
		float t=0;
		while(t<=1){
			currentSceneScale=Mathf.Lerp(startScale,scenaScale,t);
			currentSceneScaleFactor = currentSceneScale;
			scenaBase.localScale = new Vector3(currentSceneScale, currentSceneScale, 1);
			scenaBase.position = Vector3.Lerp(oldInputPos, defScenaPos,t);
			scenaBase.position = new Vector3(clampX(scenaBase.position.x),clampY(scenaBase.position.y), scenaBase.position.z);
			yield return new WaitForEndOfFrame();
			t+=Time.deltaTime*speed;
		}
		currentSceneScale=scenaScale;
		currentSceneScaleFactor = currentSceneScale;
		scenaBase.localScale = new Vector3(currentSceneScale, currentSceneScale, 1);
		scenaBase.position = defScenaPos;
		scenaBase.position = new Vector3(clampX(scenaBase.position.x),clampY(scenaBase.position.y), scenaBase.position.z);
		pinched=false;
		inZoom=false;
		StopCoroutine("pinchOut");
	}
	
	public void OnDrag(DragGesture gesture){
		gC.cursorOverride=false;
		if (noInput || pinching || inZoom || minigameDrag || gC.overlayOps){return;}
		

		if (gesture.Phase==ContinuousGesturePhase.Started){
			
			// The finger is recorded before the raycast, so it stays tracked even when nothing is
			// hit.
			dragFingerIndex = gesture.Fingers[0].Index;
			
			hit=Physics2D.RaycastAll(scrToWptn(gesture.StartPosition), Vector2.zero);
			if (hit.Length<=0){return;}
			
			hitter=hit[0];
			
			foreach(RaycastHit2D h in hit){
				if (h.collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder){
					hitter=h;
				}
			}
			
			currentSelection=hitter.transform.GetComponent<ente>();
			if (currentSelection!=null){
				// The carrier key holds the id of the ente being carried; a drag can claim it only
				// while it is empty, so only one ente is carried at a time.
				if (currentSelection.draggable && UDEA.GameKeys.isStringEmpty("carrier", "value")){
					
					dragStartTime=Time.fixedTime;
					UDEA.GameKeys.Set("carrier",currentSelection.id, "value");
					currentSelection.rende.sortingOrder=500;
					enteInDrag=true;
					if(currentSelection.ruotaInDrag){
						currentSelection.alignRot();
					}
					iconaOff=Vector3.zero;
				}
			}
			
			if (!inDragging){
				// Stores the offset from the touch point to the plane so panning keeps the grabbed
				// spot under the finger.
				oldInputPos=scenaBase.position-scrToWptn(gesture.StartPosition);
			}
			
		}else if (gesture.Fingers[0].Index == dragFingerIndex){
			if (gesture.Phase== ContinuousGesturePhase.Updated){
				// Panning happens only when the current selection is an ente that is not
				// draggable; a draggable selection is moved instead.
				if (!inDragging && currentSelection!=null && !currentSelection.draggable){
					inputPos=oldInputPos+scrToWptn(gesture.Position);
					scenaBase.position = new Vector3(clampX(inputPos.x),clampY(inputPos.y),scenaBase.position.z);
				}else{
					if (!pinching && !inZoom && currentSelection is ente && currentSelection.draggable){
						// The icon offset is used as given when a slot is active, otherwise it is
						// scaled by the current scene scale.
						currentSelection.trn.position=scrToWptn(gesture.Position)+toccoOff+iconaOff*(currentSlot!=null?1:currentSceneScaleFactor);
						currentSelection.rende.sortingOrder=500;
						enteInDrag=true;
						// While zoomed, a finger near a screen edge (10% at left, right and top,
						// 15% at bottom) scrolls the plane 0.2 world units per update toward that
						// edge's content.
						if (pinched){
							if (sbordo(gesture.Position)!=Vector2.zero){
								scenaBase.position = new Vector3(clampX(scenaBase.position.x+sbordo(gesture.Position).x),clampY(scenaBase.position.y+sbordo(gesture.Position).y),scenaBase.position.z);
							}
						}
						
					}
					// The slot is highlighted only while the top ente under the drop point is an
					// ingranaggio or movingControl with cursoreGearMe set; hilight is called only
					// when the state changes.
					if (currentSlot!=null){
						
						hitOver=Physics2D.RaycastAll(scrToWptn(gesture.Position)+toccoOff+iconaOff*(currentSlot!=null?1:currentSceneScaleFactor), Vector2.zero);
						if (hitOver.Length>0){
							hitterOver=hitOver[0];
							foreach(RaycastHit2D ho in hitOver){
								if (ho.collider.renderer.sortingOrder>hitterOver.collider.renderer.sortingOrder){
									hitterOver=ho;
								}
							}
							enteHitOver=hitterOver.transform.GetComponent<ente>();
							if (enteHitOver!=null){
								if (enteHitOver.tipo==dt.tp.ingranaggio || enteHitOver.tipo==dt.tp.movingControl){
									if (enteHitOver.cursoreGearMe){
										if (!currentSlot.hilighted){
											currentSlot.hilight(true);
										}
									}else{
										if (currentSlot.hilighted){
											currentSlot.hilight(false);
										}
									}
								}else if(currentSlot.hilighted){
									currentSlot.hilight(false);
								}
							}else{
								if (currentSlot.hilighted){
									currentSlot.hilight(false);
								}
							}
						}else{
							if (currentSlot.hilighted){
								currentSlot.hilight(false);
							}
						}
					}
				}
				
			}else if(gesture.Phase== ContinuousGesturePhase.Ended){
				inputPos=-scrToWptn(gesture.Position)*(1f/(scenaBase.localScale.x-maxscale));
				oldInputPos=scenaBase.position+inputPos*(currentSceneScale-scenaScale);
				gC.gControl.ttx.goAway();
				// enteInDrag is cleared 0.1 s later by dragEnd, so the tap raised by the release
				// is ignored.
				CancelInvoke("dragEnd");
				Invoke("dragEnd",0.1f);
				dragFingerIndex = -1;
				if (!UDEA.GameKeys.isStringEmpty("carrier", "value")){
					previousSelection=currentSelection;
					// Hit-tests the drop point, which also includes the icon's pivot offset.
					hit=Physics2D.RaycastAll(scrToWptn(gesture.Position)+toccoOff+iconaOff*(currentSlot!=null?1:currentSceneScaleFactor)+iconaPivotOff*(currentSlot!=null?1:currentSceneScaleFactor), Vector2.zero);
					if (hit.Length<=0){currentSlotBack();return;}
					// Bubble sort by ascending sortingOrder, so the topmost hit ends up last.
					for (int i=hit.Length-1; i>0;i--){
						for (int ii=0; ii<i; ii++){
							if (hit[ii].collider.renderer.sortingOrder>hit[ii+1].collider.renderer.sortingOrder){
								RaycastHit2D rep=hit[ii];
								hit[ii]=hit[ii+1];
								hit[ii+1]=rep;
							}
						}
					}
					if (isGuiDrag){
						hitter=hit[hit.Length-1];
					}else{
						// A scene drag skips the top hit, because the carried ente was raised to
						// sortingOrder 500 during this drag. If only one hit exists, the drop is
						// treated as failed.
						if (hit.Length-2>=0){
							hitter=hit[hit.Length-2];
						}else{
							currentSlotBack();
							return;
						}
					}
					
					currentSelection=hitter.transform.GetComponent<ente>();
					// Only these target types accept the drop through dragIn; any other target, or
					// a missing one, returns the carried item through currentSlotBack.
					if (!pinching && currentSelection!=null && (currentSelection.tipo==dt.tp.temaPannello || 
					                                            currentSelection.tipo==dt.tp.ingranaggio || 
					                                            currentSelection.tipo==dt.tp.movingControl|| 
					                                            currentSelection.tipo==dt.tp.guiPack || 
					                                            currentSelection.tipo==dt.tp.clue || 
					                                            currentSelection.tipo==dt.tp.dialog )){
						currentSelection.dragIn(this);
					}else{
						currentSlotBack();
					}
				}else{
					currentSlotBack();
				}
			}
		}
	}
	
	void dragEnd(){
		enteInDrag=false;
		CancelInvoke("dragEnd");
	}

	public void OnFingerUp(FingerUpEvent e){
	}

	/// <summary>
	/// Ends the active slot's drag with -1 and clears it. The previous selection is returned with
	/// posBack only if it is still active in the hierarchy.
	/// </summary>
	void currentSlotBack(){
		if (currentSlot!=null){
			currentSlot.OnDragEnded(-1f);
			currentSlot=null;
		}
		if ((previousSelection!=null) && previousSelection.gameObject.activeInHierarchy && (previousSelection is ente)){
			previousSelection.posBack();
			previousSelection=null;
		}
	}

	/// <summary>
	/// Applies the same show and hide rule as a level load whenever a key event fires. It then sets
	/// local z to -0.05 on every non-null ente, including those of type none.
	/// </summary>
	private void OnKeyEventHappened(object source, UDEAEvent e){
		if (enti!=null && enti.Length>0){
			foreach(ente entev in enti){ 
				if (entev!=null){
					if (entev.tipo!=dt.tp.none){
						if (entev.tipo!=dt.tp.piece){
							if (UDEA.GameKeys.Valuei(entev.id,"value")==0){
								entev.gameObject.SetActive(false);
							}else if(UDEA.GameKeys.Valuei(entev.id,"inerte")!=1){
								entev.gameObject.SetActive(true);
							}
						}else{
							if (UDEA.GameKeys.Valuei(entev.id,"value")==0){
								entev.transform.localPosition=100*Vector3.one;
							}
						}
					}
					entev.transform.localPosition=new Vector3(entev.transform.localPosition.x,entev.transform.localPosition.y,-0.05f);
				}
			}
		}
	}
	
	Vector3 GetWorldPos(Vector2 screenPos){
		Ray ray= cameraMain.ScreenPointToRay(screenPos);
		
		// Distance along the ray to the z=0 plane. An origin at z -10 with direction z 1 gives 10.
		float distance = -ray.origin.z / ray.direction.z;
		return ray.GetPoint(distance);
	}
	
	/// <summary>
	/// True when the plane's screen rectangle covers the whole screen.
	/// </summary>
	bool checkBounds(){
		return (wrldToSptn(scenaRend.bounds.min).x<=0 && wrldToSptn(scenaRend.bounds.min).y<=0 &&
		    wrldToSptn(scenaRend.bounds.max).x>=Screen.width && wrldToSptn(scenaRend.bounds.max).y>=Screen.height);
	}
	
	/// <summary>
	/// The limits come from the fitted bounds stored in areaSchermo and the current extents, so the
	/// range widens as the plane grows. With fitted x from -5 to 5, the range is [0,0] at fitted
	/// scale and [-5,5] at extents 10.
	/// </summary>
	float clampX(float val){
		return Mathf.Clamp(val,areaSchermo.z-scenaRend.bounds.extents.x,scenaRend.bounds.extents.x+areaSchermo.x);
	}
	
	float clampY(float val){
		return Mathf.Clamp(val,areaSchermo.w-scenaRend.bounds.extents.y,scenaRend.bounds.extents.y+areaSchermo.y);
	}
	
	public void spostScena(Vector3 coord){
		scenaBase.position=new Vector3(clampX(coord.x),clampY(coord.y),scenaBase.position.z);
	}
	
	public Vector3 scrToWptn(Vector3 val){
		return cameraMain.ScreenToWorldPoint(val);
	}

	/// <summary>
	/// Returns 0.2 or -0.2 on each axis for a viewport point near an edge, pushing the plane toward
	/// that edge; x and y are checked separately.
	/// </summary>
	private Vector2 sbordo(Vector3 val){
		Vector2 vec2=cameraMain.ScreenToViewportPoint(val);
		float x=0,y=0;
		if (vec2.x<=0.1f){
			x=0.2f;
		}else if (vec2.x>=0.9f){
			x=-0.2f;
		}
		if (vec2.y<=0.15f){
			y=0.2f;
		}else if (vec2.y>=0.9f){
			y=-0.2f;
		}
		return new Vector2(x,y);
	}
	
	Vector3 wrldToSptn(Vector3 val){
		return cameraMain.WorldToScreenPoint(val);
	}
	
	Ray scrnptToR(Vector3 val){
		return cameraMain.ScreenPointToRay(val);
	}
	
	/// <summary>
	/// Jumps to maxscale without animation after val seconds.
	/// </summary>
	public void setMaxZoomDelayed(float val){
		Invoke("setMaxZoom",val);
	}
	
	void setMaxZoom(){
		scenaBase.localScale=new Vector3(maxscale,maxscale,1);
		scenaBase.position=new Vector3(zoomedScenaPos.x,zoomedScenaPos.y,scenaBase.position.z);
		inZoom=false;
		pinched=true;
		pinching=false;
		CancelInvoke("setMaxZoom");
	}
	
	public void setMinZoomDelayed(float val){
		Invoke("setMinZoom",val);
	}
	
	/// <summary>
	/// Resets scale and position to the fitted layout at once and clears the zoom flags.
	/// </summary>
	public void setMinZoom(){
		scenaBase.localScale=new Vector3(scenaScale,scenaScale,1);
		scenaBase.position=defScenaPos;
		inZoom=false;
		pinched=false;
		pinching=false;
		CancelInvoke("setMinZoom");
	}
	
	/// <summary>
	/// Reads the token's "act" value as comma-separated entries of the form op, key, number. For
	/// example "+ coins 5, = door 1" adds 5 to coins and sets door to 1. Unknown ops are skipped,
	/// and numbers are parsed with the invariant culture.
	/// </summary>
	private void performActions(string token){
		if (token==string.Empty){return;}
		string acts=UDEA.GameKeys.Value(token,"act");
		if (acts!=string.Empty){
			string[] acti=acts.Split(new char[]{','});
			foreach(string act in acti){
				string[] bits=act.Trim().Split(new char[]{' '});
				// An entry that does not split into exactly three space-separated parts ends all
				// remaining processing; a double space also makes the count differ from three.
				if(bits.Length!=3){return;}
				switch (bits[0]){
					case "+":
						UDEA.GameKeys.Add(bits[1],float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
						break;
					case "-":
						UDEA.GameKeys.Subtract(bits[1],float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
						break;
					case "=":
						UDEA.GameKeys.Setf(bits[1],float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
						break;
					// Calls preparePlaySound on the first ente with this id and a sound, with the
					// number as argument, then ends processing of the remaining entries.
					case "sound":
						foreach(ente en in enti){
							if (en.id==bits[1] && en.entSound!=null){
								en.preparePlaySound(float.Parse(bits[2],CultureInfo.InvariantCulture));
								return;
							}
						}
						break;
					default:
						break;
				}
			}
		}
		return;
	}

	/// <summary>
	/// Removes the handlers added in Start; because the object survives scene loads, this runs only
	/// when it is destroyed outright.
	/// </summary>
	void OnDestroy(){
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		GetComponent<TapRecognizer>().OnGesture -= OnTap;
		GetComponent<PinchRecognizer>().OnGesture -= OnPinch;
		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		GetComponent<FingerUpDetector>().OnFingerUp -= OnFingerUp;
	}

}
