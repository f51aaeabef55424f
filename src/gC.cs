/*
 * Runs the in-game interface from one persistent component: inventory and combiner bars, the
 * hidden-object list, diary, task list and its notifications, the map, the guide, the options
 * menu, help hints, tutorial boxes and scene changes. Start subscribes every control's click and
 * tween-completion handler, OnLevelWasLoaded reconfigures the controls for each new scene from
 * UDEA.GameKeys values, and OnDestroy unsubscribes them again. Game state lives in UDEA.GameKeys:
 * this code reads it to decide what to show, writes it on player actions, and reacts to its
 * changes in OnKeyEventHappened. A scene change stores a destination key, fades the black overlay
 * to opaque, and OnEndFade calls Application.LoadLevel once that fade completes; goScena fades the
 * new scene in once sC.started is true. Several panels reuse a single tween for opening and
 * closing by swapping its start and end values when it completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System;
using System.Timers;
using UnityEngine.Cloud.Analytics;

public class gC : MonoBehaviour
{
	/// <summary>
	/// Handler signature for the events declared below; they are raised with null arguments, except
	/// that randomPersistent passes the boolean true as the source.
	/// </summary>
	public delegate void GuiControllerEventHandler(object source, UDEAEvent e);
	/// <summary>
	/// Set to the newest instance in Awake and cleared in OnDestroy, so code reading it after this
	/// object is destroyed gets null.
	/// </summary>
	public static gC gControl = null;
	/// <summary>
	/// Becomes true only at the end of Start, after every handler has been attached and the panels
	/// are in their initial state.
	/// </summary>
	public static bool started =  false;
	/// <summary>
	/// mapAid and cmbAid come from the difficulty node's "mapaid_&lt;level&gt;" and
	/// "cmbaid_&lt;level&gt;" keys; clupApertoGlobal is changed through clupSwitch, which then
	/// raises visibilityCheck.
	/// </summary>
	public bool mapAid = false, cmbAid = false, clupApertoGlobal = false;
	/// <summary>
	/// Awake also captures the inspector endpoints of helpScaleTween and teleMuovi before anything
	/// overwrites them; helpZoomIn and helpZoomOut restore these copies on every call, since
	/// helpZoomOut inverts teleMuovi's end value.
	/// </summary>
	private void Awake(){
		gControl = this;
		DontDestroyOnLoad(gameObject);
		combSiz = 0;
		diaryNotif = 0;
		spark.renderer.sortingOrder = 0;
		sparkhelp.renderer.sortingOrder = 0;
		sparkTask.renderer.sortingOrder = 0;
		oHelpZoomStart = helpScaleTween.StartValue;
		oHelpZoomEnd = helpScaleTween.EndValue;
		oTelemuoviStart = teleMuovi.StartValue;
		oTelemuoviEnd = teleMuovi.EndValue;
		caricamentoRitardato = false;
		clupApertoGlobal = false;
	}
	//universali
	public dfButton invbtn, cmbbtn, scrlSx, scrlDx, backBtn, clockBtn, menuBtn, helpBtn, diaryBtn, diaryBtn2, resumeBtn,
	cmbactbtn, diaryNext, diaryPrev, mapBtn, skipBtn, saveBtn, optionsBtn, musicPlusBtn, musicMinusBtn, sfxPlusBtn, sfxMinusBtn, 
	optionsOkBtn, exitNoSave, teleButton, closeMapBtn, infoMapBtn, infoMapCloseBtn, closeMapBigBtn, realMapBtn, guideBtn,
	guideCloseBtn, guideClose2Btn, guideIndexBtn, backBtnHO, gameModeBtn, mainMenuBtn;
	public dfLabel musicVolValue, sfxVolValue, taskListTitle, taskNotifTitle, taskNotifyTxt, taskListElenco, teleDescr, infoSeiquiLabel, infoVerdeLabel, infoViolaLabel,
	guidaHead, guidaContent, guidaPag, guidaIndexHead, guidaTitleDescr, mapNotifyText, gfxAudioOptVol, gfxAudioOptMus, gfxAudioOptEfx;
	public dfTweenVector3 invIn, cmbIn, clockBtnIn, taskListTween, teleMuovi, mappaGetInV3;
	public dfScrollPanel invScrl, hScrl, cmbScrl;
	public dfPanel panCentro, panBack, panDiary, panOptions, panMap, infoMapPanel, infoTodoPanel, panGuide, panGuideIndice,
	panGuideContent, mappaGetInPanel, panWindowed;
	public dfSprite statu, hPanel, pennaIn, crackSprite, backTaskNotif, bigBlack;
	public dfTweenFloat black, menuIn, diaryTwn, helpCooldown, skipBtnTwn, crackFade, taskNotifyTween, mainMapTween, infoMapTween,
	panGuideTween, mappaGetInFloat, mapNotifyTravelTo, windowedPanelFader;
	public Transform slotBase, combBase;
	public partTravel pTravel;
	public ParticleSystem spark, cmbGlow, ring, sparkhelp, sparkTask;
	public dfSpriteAnimation diaryIn, penIn, penOut;
	public textMe ttx;
	public dfTweenVector2 clockBtnInSize, combSize, mappaGetInV2;
	public dfTweenRotation mappaGetInRot, loadingRotellaTween;
	public AudioSource sStep, bell, diaryOpen, diaryPageTurn, diaryNewNote, combDoneSound, combDropSound, buttonSound, 
	appearSound, disappearSound, invSound, helpCoolSound, helpCoolComplete, clockSound, crackSound, taskInSound, taskOutSound;
	public dfTextureSprite menuPanel, diaryBody, diaryPagA, diaryPagB;
	public standOutP standPart, standPart2;
	public List<mapElem> elementiMappe = new List<mapElem>();
	public List<mapArea> elementiArea = new List<mapArea>();
	public List<mapPanel> elementiPannelliDetail = new List<mapPanel>();
	public List<mapButton> elementiJumpButton = new List<mapButton>();
	/// <summary>
	/// tempPos and tempPos2 are scratch space for swapping the inventory and combiner tween
	/// endpoints; the other two hold teleMuovi's endpoints as captured in Awake.
	/// </summary>
	private Vector3 tempPos, tempPos2, oTelemuoviStart, oTelemuoviEnd;
	private Vector2 oHelpZoomStart, oHelpZoomEnd;
	/// <summary>
	/// backblock is set when a scene change begins and cleared by goScena after the next scene
	/// starts, so the back, clock, map and teleport buttons can't start a second load while one is
	/// pending.
	/// </summary>
	private bool invOpen, cmbOpen, isInvBtn, menuOpen, maskCongiuOn, taskNotMode, taskListOpen, backblock, helpinzoom, backUsable, caricamentoRitardato;
	private string level, tempid, taskNotTxt, teleScena, tempTutorString;
	private sC tempSC;
	private Transform invBase, tempSlot, diarioTrn;
	private slot tempSlotD, lanterna, zoomedSlot;
	private dfLabel[] hList;
	private string[] hKeys;
	/// <summary>
	/// hcount is the number of hidden-object entries not yet complete in the current scene;
	/// pagGuida is the current guide page, kept within range by jumpGuida.
	/// </summary>
	private int hcount, combSiz,	diaryNotif, pagGuida;
	private cmlData datoEvent;
	private sourceAudio[] sAudioInScena;
	private List<cmlData> temphinv = new List<cmlData>(), tempCML = new List<cmlData>();
	private int maxCombSiz = 4;
	/// <summary>
	/// diaryList keeps entries in the order they were added, which is also page order; taskList
	/// holds the open tasks, while taskListDone holds every task ever added, including ones later
	/// removed.
	/// </summary>
	private List<string> diaryList = new List<string>(), taskList = new List<string>(), taskListDone = new List<string>(), tutoListDone = new List<string>(), specialHOitems = new List<string>(), mapEx = new List<string>();//<-- mapEx mappe vietate, impedisce di entrare nella mappa completa se visitate
	public List<glowReward> glowRewardScript = new List<glowReward>();
	public Texture2D dPagA, dPagB;
	public float diaryPageLarg = 250.0f, ritardoMask = 0.25f;
	/// <summary>
	/// When one of these four ids is collected as a reward, itemTake shows the back button only
	/// once the other three already have a nonzero value.
	/// </summary>
	private List<string> teschiHOspecial = new List<string>(new string[] { "foto1", "foto2", "foto3", "foto4" });
	private bool scenaInLoad;
	public dialogueMe dlg;
	//game mode
	public antiTap antiTapScript;
	public inGameMode gestGameMode;
	//MaskCongiurati
	public GameObject maskCongiuObj;
	public GameObject braccioPlayer;
	private dfTextureSprite maskCongiuDF;
	private dfTextureSprite braccioPlayerDF;
	private dfTweenFloat maskCongiuTween;
	private dfTweenFloat braccioPlayerTween;
	public string scenaPreMaskCongiurato, scenaMaskCongiurato, tokenMascheraAttiva; 
	//tutor
	public string tutorDocetCode;
	public string helpDocetCode;
	public string notifyDocetCode;
	public string taskDocetCode;
	public string mapDocetCode;
	public string clockDocetCode;
	[HideInInspector]
	public docet.docetSet tempTutorData;
	public string nomeFisicoInventario, nomeFisicoTastiInv, nomeFisicoText;
	public GameObject frecciaBase;
	public GameObject bloccoTutor;
	public GameObject[] basefreccia;
	public tutorPanel tutorBox;
	//HO colors
	public Color HONormal, HOSpecial;
	public dfTextureSprite cupTexture, mappaGetInTexture;
	//help zoom
	public dfTweenVector2 helpScaleTween;
	//schermi guida
	public guidaPix[] spriteScreensGuida;
	private guidoGuidi.guideSet tempGuideData;
	//quando sono aperti gli overlay passa a false
	public static bool guiOps = false, cmbpaneOp = false, overlayOps = false, helpZoomed = false, helpOps = false;
	public static bool cursorOverride;
	public static bool mapCursorOverride;
	public static bool diaryCursorOverride;
	//combiner - il bianco che vola verso lo slot
	public static slotComb[] combSlots;
	public static standOutP partHere, partHere2;
	public string mappaBagnataToken, mappaBagnataMsg;
	/// <summary>
	/// Cleared each time the map opens, just before HelpManager.GetHint(true) is called.
	/// </summary>
	public static string sceneNextHelp = string.Empty;
	public event GuiControllerEventHandler AbbandonaScena;
	public event GuiControllerEventHandler showEnte, skipEvent, visibilityCheck;

  /// <summary>
  /// savemeSetup runs first so the saveme path is set before any later save, and the mask and arm
  /// components are fetched before the subscriptions below, because maskCongiuTween is one of the
  /// event sources.
  /// </summary>
  private void Start () {
	  savemeSetup();
	//maskCongiuFind
	maskCongiuDF = maskCongiuObj.GetComponent<dfTextureSprite>();
	maskCongiuTween = maskCongiuObj.GetComponent<dfTweenFloat>();
	braccioPlayerDF = braccioPlayer.GetComponent<dfTextureSprite>();
	braccioPlayerTween = braccioPlayer.GetComponent<dfTweenFloat>();
	//rimozione array in particelle
	partHere = standPart;
	partHere2 = standPart2;
	
	//sub events
    invbtn.Click -= OnInvClick;
    cmbbtn.Click -= OnCmbClick;
    cmbactbtn.Click -= OnCmbActClick;
    invIn.TweenCompleted -= OnInvInComplete;
    cmbIn.TweenCompleted -= OnCmbInComplete;
    scrlSx.Click -= OnInvScrSxClick;
    scrlDx.Click -= OnInvScrDxClick;
    backBtn.Click -= OnBackBtnClicked;
	backBtnHO.Click -= OnBackBtnClicked;
    clockBtn.Click -= OnClockBtnClicked;
    black.TweenCompleted -= OnEndFade;
    menuBtn.Click -= OnMenuButton;
    helpBtn.Click -= OnHelpButton;
    saveBtn.Click -= OnSaveButton;
    optionsBtn.Click -= OnOptionsButton;
    optionsOkBtn.Click -= OnOptionsOkButton;
    musicPlusBtn.Click -= OnMusicVolPlusButton;
    musicMinusBtn.Click -= OnMusicVolMinusButton;
    sfxPlusBtn.Click -= OnSfxVolPlusButton;
    sfxMinusBtn.Click -= OnSfxVolMinusButton;
    diaryBtn.Click -= OnDiaryButton;
    diaryBtn2.Click -= OnDiaryButton;
    diaryIn.AnimationCompleted -= diaryEnded;
	CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
	menuIn.TweenCompleted -= onMenuCompleted;
    resumeBtn.Click -= OnResumeButton;
    menuPanel.Click -= OnPanelMenu;
	diaryNext.Click -= OnDiaryNext;
    diaryPrev.Click -= OnDiaryPrev;
	diaryTwn.TweenCompleted -= diaryFade;
	mapBtn.Click -= OnMapButton;
	skipBtn.Click -= OnSkipButton;
	skipBtnTwn.TweenCompleted -= OnSkipBtnFadeComplete;
	maskCongiuTween.TweenCompleted -= OnMaskCongiuTweenComplete;
	taskListTween.TweenCompleted -= OnListBoxTweenEnd;
	taskNotifyTween.TweenCompleted -= hideTaskNotify;
	helpScaleTween.TweenCompleted -= OnHelpZommScaleCompleted;
	teleButton.Click -= OnTeleBtnCLicked;
	mainMapTween.TweenCompleted -= OnMainMapFadeEnd;
	closeMapBtn.Click -= OnCloseMapButton;
	infoMapBtn.Click -= OnInfoMapButton;
	infoMapTween.TweenCompleted -= OnInfoMapFadeEnd;
	infoMapCloseBtn.Click -= OnInfoMapCloseButton;
	closeMapBigBtn.Click -= OnCloseMapButton;
	realMapBtn.Click -= OnRealMapButton;
	guideBtn.Click -= OnGuideButton;
	panGuideTween.TweenCompleted -= OnGuideTweenEnded;
	guideCloseBtn.Click -= OnGuideButtonClose;
	guideClose2Btn.Click -= OnGuideButtonClose;
	guideIndexBtn.Click -= OnGuideIndexButton;
	mappaGetInV3.TweenCompleted -= OnInsediaMapComplete;
	gameModeBtn.Click -= OnGameModeButton;
	mainMenuBtn.Click -= OnMainMenuBtn;
	exitNoSave.Click -= OnExitButtonNoSave;
	black.TweenStarted -= operWindowPanel;
	
    invbtn.Click += OnInvClick;
    cmbbtn.Click += OnCmbClick;
    cmbactbtn.Click += OnCmbActClick;
    invIn.TweenCompleted += OnInvInComplete;
    cmbIn.TweenCompleted += OnCmbInComplete;
    scrlSx.Click += OnInvScrSxClick;
    scrlDx.Click += OnInvScrDxClick;
    backBtn.Click += OnBackBtnClicked;
	backBtnHO.Click += OnBackBtnClicked;
    clockBtn.Click += OnClockBtnClicked;
    black.TweenCompleted += OnEndFade;
    menuBtn.Click += OnMenuButton;
    helpBtn.Click += OnHelpButton;
    saveBtn.Click += OnSaveButton;
    optionsBtn.Click += OnOptionsButton;
    optionsOkBtn.Click += OnOptionsOkButton;
    musicPlusBtn.Click += OnMusicVolPlusButton;
    musicMinusBtn.Click += OnMusicVolMinusButton;
    sfxPlusBtn.Click += OnSfxVolPlusButton;
    sfxMinusBtn.Click += OnSfxVolMinusButton;
    diaryBtn.Click += OnDiaryButton;
    diaryBtn2.Click += OnDiaryButton;
    diaryIn.AnimationCompleted += diaryEnded;
	CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
	menuIn.TweenCompleted += onMenuCompleted;
    resumeBtn.Click += OnResumeButton;
    menuPanel.Click += OnPanelMenu;
	diaryNext.Click += OnDiaryNext;
    diaryPrev.Click += OnDiaryPrev;
	diaryTwn.TweenCompleted += diaryFade;
	mapBtn.Click += OnMapButton;
	skipBtn.Click += OnSkipButton;
	skipBtnTwn.TweenCompleted += OnSkipBtnFadeComplete;
	maskCongiuTween.TweenCompleted += OnMaskCongiuTweenComplete;
	taskListTween.TweenCompleted += OnListBoxTweenEnd;
	taskNotifyTween.TweenCompleted += hideTaskNotify;
	helpScaleTween.TweenCompleted += OnHelpZommScaleCompleted;
	teleButton.Click += OnTeleBtnCLicked;
	mainMapTween.TweenCompleted += OnMainMapFadeEnd;
	closeMapBtn.Click += OnCloseMapButton;
	infoMapBtn.Click += OnInfoMapButton;
	infoMapTween.TweenCompleted += OnInfoMapFadeEnd;
	infoMapCloseBtn.Click += OnInfoMapCloseButton;
	closeMapBigBtn.Click += OnCloseMapButton;
	realMapBtn.Click += OnRealMapButton;
	guideBtn.Click += OnGuideButton;
	panGuideTween.TweenCompleted += OnGuideTweenEnded;
	guideCloseBtn.Click += OnGuideButtonClose;
	guideClose2Btn.Click += OnGuideButtonClose;
	guideIndexBtn.Click += OnGuideIndexButton;
	mappaGetInV3.TweenCompleted += OnInsediaMapComplete;
	gameModeBtn.Click += OnGameModeButton;
	mainMenuBtn.Click += OnMainMenuBtn;
	exitNoSave.Click += OnExitButtonNoSave;
	black.TweenStarted += operWindowPanel;

    // Both slide tweens keep their y and z but take the panel's current x, so opening and closing
    // moves the bars only vertically from wherever the layout placed them.
    invIn.StartValue = new Vector3(panCentro.Position.x, invIn.StartValue.y, invIn.StartValue.z);
    invIn.EndValue = new Vector3(panCentro.Position.x, invIn.EndValue.y, invIn.EndValue.z);
    cmbIn.StartValue = new Vector3(panBack.RelativePosition.x, cmbIn.StartValue.y, cmbIn.StartValue.z);
	cmbIn.EndValue = new Vector3(panBack.RelativePosition.x, cmbIn.EndValue.y, cmbIn.EndValue.z);
    //variabili off
    level = Application.loadedLevelName;
    invBase = invScrl.transform;
    hList = hScrl.GetComponentsInChildren<dfLabel>();
	// Bubble-sorts the hidden-object labels by ascending ZOrder so hList[i] follows on-screen
	// order; hKeys[i] and the hitemtake lookup rely on this index match. For example, ZOrders 2,
	// 0, 1 end up as 0, 1, 2.
	for(int j = hList.Length - 1; j >= 0; j--)
	{		
		for(int i = 0; i < j; i++)
		{
			if(hList[i].ZOrder > hList[i+1].ZOrder)
			{
				dfLabel temp = hList[i]; 
				hList[i] = hList[i+1]; 
				hList[i+1] = temp;				
			}
		}
	}
	for (int i = 0; i < hList.Length; i++)	{
		hList[i].Text = string.Empty;
		hList[i].Opacity = 0;
	}
	//set options
	resumeBtn.Text = babel.trd("l002074") + " ";
	optionsBtn.Text = babel.trd("l002078") + " ";
	saveBtn.Text = babel.trd("l002076") + " ";
	mainMenuBtn.Text = babel.trd("l002085");	
	gfxAudioOptVol.Text = babel.trd("l002078");
	gfxAudioOptMus.Text = babel.trd("l002079");
	gfxAudioOptEfx.Text = babel.trd("l002080");
    menuPanel.Opacity = 0;
	menuPanel.gameObject.SetActive (false);
    diarioTrn = panDiary.transform;
    // Gives each combiner slot a ZOrder and idx equal to its array position and empties it, so the
    // combRefresh width calculation starts from an empty bar.
    combSlots = combBase.GetComponentsInChildren<slotComb>();
    for(int j = 0; j < combSlots.Length; j++) {
		dfPanel combSlotsMe = combSlots[j].GetComponent<dfPanel>();
		combSlotsMe.ZOrder = j;
        combSlots[j].droppedSlot = null;
		combSlots[j].idx = j;
	}
	cmbbtn.Show();
	cmbbtn.Enable();
    cmbactbtn.Hide();
	cmbactbtn.Disable();
	panDiary.Opacity = 0;
    panDiary.Hide();
	panDiary.Disable();
	panDiary.gameObject.SetActive(false);
    diaryList = new List<string>();
	panOptions.Hide();
	panOptions.Disable();
	//mask
	setMaskCongiuOff();
	setBraccioPlayerOff();
	//crack
	crackSprite.Hide();
	crackSprite.Opacity = 0;
	crackSprite.Disable();	
	// The loading spinner keeps turning until operWindowPanel stops it when the first fade-in
	// starts.
	if(!loadingRotellaTween.IsPlaying){
		loadingRotellaTween.Play();
	}
	teleDescr.Opacity = 0;
	backUsable = true;
	taskListOpen = false;
	menuOpen = false;
	
	started = true;
	
	lanterna = null;
  }
  
  /// <summary>
  /// Public setup that reads the saved panel states, the map elements and the difficulty options;
  /// it compares against level, which Start fills in, so Start has to have run first.
  /// </summary>
  public void setupGc(){
    //inv
	invOpen = (UDEA.GameKeys.Valuei("invpanel", "value") == 0) ? false : true;
    cmbOpen = (UDEA.GameKeys.Valuei("combpanel", "value") == 0) ? false : true;
    
    //prendi lo stato del tasto back indicatore della mappa
    if (level == UDEA.GameKeys.Value("noback", "value")){
		setBackButton(false);
    } else {
		setBackButton(true);
    }
    //gestione mappa	
    elementiMappe = panMap.gameObject.GetComponentsInChildren<mapElem>().ToList();
	elementiMappe.Sort((x,y) => x.id.CompareTo(y.id));
	elementiArea = panMap.gameObject.GetComponentsInChildren<mapArea>().ToList();
	elementiPannelliDetail = panMap.gameObject.GetComponentsInChildren<mapPanel>().ToList();	
	elementiJumpButton = panMap.gameObject.GetComponentsInChildren<mapButton>().ToList();
	cmlData diffskill = UDEA.GameKeys.GetFirstNodeOfType("difficulty");
	// The key name is built from the selected difficulty; for example, a difficulty value of "2"
	// reads "helpcooldown_2". A cooldown of zero or less disables help entirely.
	float cooldown = diffskill.Float("helpcooldown_" + diffskill.String("value"));
	if(cooldown <= 0) 
		helpBtn.Disable();
	infoSeiquiLabel.Text = babel.trd("l002032");
	infoVerdeLabel.Text = babel.trd("l002034");
	infoViolaLabel.Text = babel.trd("l002033");
	if(diffskill.Int("mapaid_" + diffskill.String("value")) == 0)
		mapAid = false;
	else
		mapAid = true;
	// Without map aid, the legend panel for the to-do markers stays at a quarter of its opacity.
	if(!mapAid)
		infoTodoPanel.Opacity = 0.25f;
	//mappa
	panMap.Opacity = 0;
	panMap.Hide();
	panMap.Disable();
	infoMapPanel.Opacity = 1;
	panMap.gameObject.SetActive(false);
	quickHidePanGuide();
	if(diffskill.Int("cmbaid_" + diffskill.String("value")) == 0)
		cmbAid = false;
	else
		cmbAid = true;
	
	//impostazione iniziale tutor
	tutorBox.setBtnText( babel.trd("l002001"), babel.trd("l000605"), babel.trd("l002037") );
  }
  /// <summary>
  /// Empties both particle holders, clears the static references so no other code keeps reaching
  /// this destroyed instance, and removes the same handlers Start attached.
  /// </summary>
  void OnDestroy() {
	//rimozione array in particelle	
	partHere.eliminaTutto();
	partHere2.eliminaTutto();
	
	//global
	gControl = null;
	combSlots = new slotComb[1];
	combSlots = null;
	gestGameMode.unSubscribeEvents();
	
    invbtn.Click -= OnInvClick;
    cmbbtn.Click -= OnCmbClick;
    cmbactbtn.Click -= OnCmbActClick;
    invIn.TweenCompleted -= OnInvInComplete;
    cmbIn.TweenCompleted -= OnCmbInComplete;
    scrlSx.Click -= OnInvScrSxClick;
    scrlDx.Click -= OnInvScrDxClick;
    backBtn.Click -= OnBackBtnClicked;
	backBtnHO.Click -= OnBackBtnClicked;
    clockBtn.Click -= OnClockBtnClicked;
    black.TweenCompleted -= OnEndFade;
    menuBtn.Click -= OnMenuButton;
    helpBtn.Click -= OnHelpButton;
    saveBtn.Click -= OnSaveButton;
    optionsBtn.Click -= OnOptionsButton;
    optionsOkBtn.Click -= OnOptionsOkButton;
    musicPlusBtn.Click -= OnMusicVolPlusButton;
    musicMinusBtn.Click -= OnMusicVolMinusButton;
    sfxPlusBtn.Click -= OnSfxVolPlusButton;
    sfxMinusBtn.Click -= OnSfxVolMinusButton;
    diaryBtn.Click -= OnDiaryButton;
    diaryBtn2.Click -= OnDiaryButton;
    diaryIn.AnimationCompleted -= diaryEnded;
	CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;	
	menuIn.TweenCompleted -= onMenuCompleted;
    resumeBtn.Click -= OnResumeButton;
    menuPanel.Click -= OnPanelMenu;
	diaryNext.Click -= OnDiaryNext;
    diaryPrev.Click -= OnDiaryPrev;
	diaryTwn.TweenCompleted -= diaryFade;
	mapBtn.Click -= OnMapButton;
	skipBtn.Click -= OnSkipButton;
	skipBtnTwn.TweenCompleted -= OnSkipBtnFadeComplete;
	maskCongiuTween.TweenCompleted -= OnMaskCongiuTweenComplete;
	taskListTween.TweenCompleted -= OnListBoxTweenEnd;
	taskNotifyTween.TweenCompleted -= hideTaskNotify;
	helpScaleTween.TweenCompleted -= OnHelpZommScaleCompleted;
	teleButton.Click -= OnTeleBtnCLicked;
	mainMapTween.TweenCompleted -= OnMainMapFadeEnd;
	closeMapBtn.Click -= OnCloseMapButton;
	infoMapBtn.Click -= OnInfoMapButton;
	infoMapTween.TweenCompleted -= OnInfoMapFadeEnd;
	infoMapCloseBtn.Click -= OnInfoMapCloseButton;
	closeMapBigBtn.Click -= OnCloseMapButton;
	realMapBtn.Click -= OnRealMapButton;
	guideBtn.Click -= OnGuideButton;
	panGuideTween.TweenCompleted -= OnGuideTweenEnded;
	guideCloseBtn.Click -= OnGuideButtonClose;
	guideClose2Btn.Click -= OnGuideButtonClose;
	guideIndexBtn.Click -= OnGuideIndexButton;	
	mappaGetInV3.TweenCompleted -= OnInsediaMapComplete;
	gameModeBtn.Click -= OnGameModeButton;
	mainMenuBtn.Click -= OnMainMenuBtn;
	exitNoSave.Click -= OnExitButtonNoSave;
	black.TweenStarted -= operWindowPanel;
}
  /// <summary>
  /// Runs after each scene load: it refreshes level, clears the pending-load flags, and then sets
  /// up the controls for the kind of scene just entered.
  /// </summary>
  void OnLevelWasLoaded(){
	level = Application.loadedLevelName;
	caricamentoRitardato = false;
	scenaInLoad = false;
	// Transitional scenes only keep the black cover and the loading panel in front and stop the
	// fade, returning before any per-scene setup, so the cover stays opaque until the next real
	// scene.
	if (level == "loader" || level == "coda" || level == "vuota" || level == "loadmain") {
		bigBlack.BringToFront();
		black.Stop ();
		panWindowed.BringToFront ();
		return;
	}
	//controllo e settaggio scena
	skipBtn.Hide();
	skipBtn.Disable();	
		
    // The tunnel scene hands audio to the listener on its own "newCamera" object, turns off sC's
    // camera, listener and occluder, blocks input, saves, and fades in from black over 0.25
    // seconds with the inventory bar transparent.
    if (level == "tunnel") {
		hPanel.gameObject.SetActive(false);
		panCentro.gameObject.SetActive(true);
		UnityEngine.AudioListener tunnelListener = GameObject.Find("newCamera").GetComponent<AudioListener>();
		sC.cameraMain.enabled = false;
		sC.audioListener.enabled = false;
		tunnelListener.enabled = true;
		sC.occluder.enabled = false;
		utilizationSet(false);
		saveData();
		black.StartValue = 1;
		black.EndValue = 0;
		black.Length = 0.25f;
		black.Play();
		panCentro.Opacity = 0;
		
    }else{
		sC.occluder.enabled = true;
		sC.audioListener.enabled = true;
		sC.cameraMain.enabled = true;
		panCentro.Opacity = 1;
		utilizationSet(true);
		guiOps = false;
		setBackButton(true);
		statu.IsVisible = true;
		// The back button is hidden when there is nowhere to go back to: the scene is the "noback"
		// one, or it is day (daystate 1) with no "destd" key, or night (0) with no "destn" key.
		if (level == UDEA.GameKeys.Value("noback", "value") || (UDEA.GameKeys.Valuei("daystate", "value") == 1 && UDEA.GameKeys.isStringEmpty(level, "destd")) || (UDEA.GameKeys.Valuei("daystate", "value") == 0 && UDEA.GameKeys.isStringEmpty(level, "destn"))) {
			setBackButton(false);
		}
		clockBtn.Enable();
		statu.IsVisible = true;
		// Scenes without a "clock" key disable the clock button and hide the day or night
		// indicator.
		if (UDEA.GameKeys.isStringEmpty(level, "clock")) {
			clockBtn.Disable();
			statu.IsVisible = false;
		}
		
		// Without an "ho" key the scene is a normal one and shows the inventory bar; otherwise the
		// hidden-object list replaces it and the map button is disabled.
		if (UDEA.GameKeys.isStringEmpty(level, "ho")) {
			specialHOitems.Clear();
			hPanel.gameObject.SetActive(false);
			panCentro.gameObject.SetActive(true);
		}else{
			//se non è una mappa disabilita la mappa, altrimenti non si capisce da dove si parta
			realMapBtn.Disable();
			hPanel.gameObject.SetActive(true);
			panCentro.gameObject.SetActive(false);
			for (int i = 0; i < hList.Length; i++){
				hList[i].Text = string.Empty;
				hList[i].Opacity = 0;
			}
			temphinv.Clear();
			// Collects every item whose type equals this scene's "ho" value; hList must have at
			// least as many labels as there are items, since each item fills hList[i].
			temphinv = UDEA.GameKeys.DataWithField("type", UDEA.GameKeys.Value(level, "ho"), true);
			//teschi e foto
			specialHOitems.Clear();
			// The "hospec" key is a comma- or space-separated id list; matching entries are drawn
			// in HOSpecial until OnKeyEventHappened sees their key change.
			specialHOitems = UDEA.GameKeys.Value(level, "hospec").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			//colonne
			hKeys = new string[temphinv.Count];
			hcount = 0;
			for (int i = 0; i < hKeys.Length; i++){
				hKeys[i] = temphinv[i].data_type;
				hList[i].Text = babel.trd(temphinv[i].String("name"));
				if (specialHOitems.Count > 0 && specialHOitems.Contains(hKeys[i])) {
					hList[i].Color = HOSpecial;
				}else{
					hList[i].Color = HONormal;
				}
				
				// Multi-count items show progress, so an item with max 3 and value 1 reads "<name>
				// 1/3".
				if (temphinv[i].Int("max") > 1){
					hList[i].Text += " " + temphinv[i].String("value") + "/" + temphinv[i].String("max");
				}
				// Finished items are dimmed to 0.25 and not counted, so hcount ends as the number
				// of entries still to find.
				if (temphinv[i].Int("value") == temphinv[i].Int("max")){
					hList[i].Opacity = 0.25f;
				}else{
					hList[i].Opacity = 1;
					hcount++;
				}
			}
			// If every item is already found, the normal inventory bar returns and the map button
			// is re-enabled when the map is active.
			if(hcount == 0) {
				hPanel.gameObject.SetActive(false);
				panCentro.gameObject.SetActive(true);
				if(UDEA.GameKeys.Valuei("mappattiva", "value") == 1){
					realMapBtn.Enable();
				}
			}
		}
		//prendi stato orologio
		if (UDEA.GameKeys.Valuei("orologio_completo", "value") == 0) {
			clockBtn.IsVisible = false;
			statu.IsVisible = false;
		}else{
			clockBtn.IsVisible = true;
			if (UDEA.GameKeys.Valuei("daystate", "value") == 0) {
				statu.SpriteName = "night";
				UDEA.GameKeys.Set("lanterna_accesa", "icona_lanterna_accesa", "icon");
			}else{
				statu.SpriteName = "day";
				UDEA.GameKeys.Set("lanterna_accesa", "icona_lanterna_spenta", "icon");
			}
		}
		// Finds the existing "lanterna_accesa" slot, pins it first with ZOrder 0 and refreshes its
		// icon from the value just written above.
		foreach (slot s in invScrl.GetComponentsInChildren<slot>()) {
			if (s.id == "lanterna_accesa") {
				lanterna = s;
				lanterna.me.ZOrder = 0;
				lanterna.icona.SpriteName = UDEA.GameKeys.Value(lanterna.id, "icon");
				break;
			}
		}
		// The scene text is shown only while the scene's "txc" counter is above zero; delaiedctxt
		// takes one off after 0.5 seconds, so each showing uses up one count.
		if (!UDEA.GameKeys.isStringEmpty(level, "txt")) {
			if(UDEA.GameKeys.Valuei(level, "txc") > 0){
				// Two scenes pick their text by the "playtutorial" flag; in Due_Canti_01 without
				// the tutorial, the "txtsp" text is shown and task_incontranonno is set to 1.
				if (level == "Due_Canti_01") {
					if (UDEA.GameKeys.Valuei("playtutorial", "value") == 1) {
						ttx.showTextDelay(babel.trd(UDEA.GameKeys.Value(level, "txt")), 0.5f);
					}else{
						ttx.showTextDelay(babel.trd(UDEA.GameKeys.Value(level, "txtsp")), 0.5f);
						UDEA.GameKeys.Seti("task_incontranonno", 1, "value");
					}
				}else if(level == "Antiquario_ho1"){
					if (UDEA.GameKeys.Valuei("playtutorial", "value") == 1) {
						ttx.showTextDelay(babel.trd(UDEA.GameKeys.Value(level, "txt")), 0.5f);
					}
				}else{
					ttx.showTextDelay(babel.trd(UDEA.GameKeys.Value(level, "txt")), 0.5f);
				}
				Invoke("delaiedctxt", 0.5f);
			}
		}
		// The mask appears at once, without a fade, when the token is active in either of its two
		// scenes; otherwise a visible mask fades out after ritardoMask, with any earlier pending
		// fade cancelled so only one runs.
		if (UDEA.GameKeys.Valuei(tokenMascheraAttiva, "value") == 1 && (level == scenaMaskCongiurato || level == scenaPreMaskCongiurato)) {
			if(!maskCongiuOn)
				setMaskCongiuOn();
		}else{
			if(maskCongiuOn){
				CancelInvoke ("turnMaskCongiuOff");
				Invoke ("turnMaskCongiuOff", ritardoMask);
			}
		}
		
		hideTaskNotify();
		insediaMappaHide();
				
		//mappattiva prima visita nella lista, niente insediamento
		if(!mapEx.Contains(level)){
			UDEA.GameKeys.Seti(level, 1, "visitata");
			UDEA.GameKeys.Seti(level, UDEA.GameKeys.Valuei("daystate", "value"), "isinday");
			if(UDEA.GameKeys.Valuei("mappattiva", "value") == 1){
				realMapBtn.Enable();
			}
		}else{
			realMapBtn.Disable();
		}
		
		mapCursorOverride = false;
		diaryCursorOverride = false;
		// Polls goScena every 0.1 seconds, because it can't do anything until sC.started is true.
		InvokeRepeating("goScena",0.1f, 0.1f);
	}
    
  }
  /// <summary>
  /// Once sC.started is true, cancels its own polling, shows the Carrozza_01 tutorial, saves
  /// (except in three scenes), then fades in from black and clears backblock so navigation works
  /// again.
  /// </summary>
  private void goScena () {
		if (!sC.started) {
			return;
		}
		CancelInvoke ("goScena");
		if(level == "Carrozza_01"){
			//carrozza0000
			showTutoBox(docet.tutor("t0000"));
		}
		if (level != "Inframondo_ingresso_01" && level != "Stanza_Letto" && level != "Laboratorio_devela_01") {
			saveData ();
		}
		if (HONoBackCheck()) {
			setBackButton(false);
		}
	  
		black.StartValue = 1;
		black.EndValue = 0;
		black.Length = 0.25f;
		backblock = false;
		black.Play ();
  }
	/// <summary>
	/// Returns true only in a hidden-object scene whose list is complete (hcount 0) but which still
	/// has at least one questionmark ente with value 1; transitional scenes and a null sC.enti
	/// always give false.
	/// </summary>
	private bool HONoBackCheck () {
		if (level == "tunnel" || level == "loader" || level == "coda" || level == "vuota" || level == "loadmain" || sC.enti == null) {
			return false;
			}
		if(!UDEA.GameKeys.isStringEmpty(level, "ho")){
		//senza back in ho question mark
			if (hcount != 0) {
				return false;
			}
			bool ishcompleted = true;
			foreach(ente e in sC.enti){
				if(e.tipo == dt.tp.questionmark){
					if(UDEA.GameKeys.Valuei(e.id, "value") == 1){
						ishcompleted = false;
						break;
					}
				}
			}
			if(ishcompleted)
				return false;
			return true;
		}
		return false;
	}
	//onchange, inventario, clock, task
	private void OnKeyEventHappened(object source, UDEAEvent e) {
		if (scenaInLoad) {
			if (caricamentoRitardato) {
				CancelInvoke ("execLoad");
				CancelInvoke ("execLoad");
			}
			
		}
		datoEvent = source as cmlData;
		// A "nobackbutton" value of 0 shows the back button and any other value hides it;
		// "noinput" below works the same way on utilizationSet.
		if (datoEvent.data_type == "nobackbutton") {
			if (datoEvent.Int("value") == 0){
				setBackButton(true);
			}else {
				setBackButton(false);
			}
		}
		if (datoEvent.data_type == "noinput") {
			if(datoEvent.Int("value") == 0) {
				utilizationSet(true);
			}else {
				utilizationSet(false);
			}
		}		
        // The mask can fade in during play when its token becomes 1, but only in one of its two
        // scenes and only while it is not already on.
        if(!maskCongiuOn) {
			if (datoEvent.data_type == tokenMascheraAttiva) {
				if (datoEvent.Int("value") == 1) {
					if (level == scenaMaskCongiurato || level == scenaPreMaskCongiurato) {
						turnMaskCongiuOn();
					}
				}
			}
        }
        // In hidden-object scenes with special items, the entry whose key equals the changed
        // entry's "dest" goes back to the normal color.
        if (!UDEA.GameKeys.isStringEmpty(level, "ho") && specialHOitems.Count > 0)  {
			if ((hKeys.Length > 0)) {
				string chv = datoEvent.String("dest");
			
				for (int i = 0; i < hKeys.Length; i++) {
					if (hKeys[i] == chv) {
						hList[i].Color = HONormal;
						break;
					}
				}
			}
		}
		// Entries typed "task" add themselves to the task list at value 1 and are removed at any
		// other value.
		if(datoEvent.String("type") == "task"){
			if(datoEvent.Int("value") == 1){
				addToTaskList(datoEvent.data_type, true);
			}else{
				removeFromTaskList(datoEvent.data_type);
			}
		}
		// The map becoming active plays the arrival animation; OnInsediaMapComplete enables the
		// map button at its end.
		if(datoEvent.data_type == "mappattiva"){
			if(datoEvent.Int("value") == 1){
				insediaMappa();
			}
		}
		if (scenaInLoad) {
			if (caricamentoRitardato) {
				CancelInvoke ("execLoad");
				Invoke ("execLoad", 1.0f);//1 secondo in più di ritardo
			}
			
		}
	}	
	public void surveyOffParticles(){
		sparkTask.Stop();
		spark.Stop();
		sparkhelp.Play();
	}
	void OnApplicationQuit(){
		// When the saveopts flag is set, quitting the application opens the URL stored in
		// saveopts.
		if(saveopts.surveyPellaRa){
			Application.OpenURL(saveopts.pellaRalink);
		}
	}
  /// <summary>
  /// true re-enables the controls according to the current state; false clears sC.noInput's
  /// opposite by setting it, disables every control, and dims the combiner.
  /// </summary>
  private void utilizationSet(bool op){
	if(op){
		sC.noInput = false;
		invbtn.Enable();
		// Counts filled combiner slots: with 2 or more the combine button is enabled, otherwise
		// the combiner button; with 1 or more the inventory button stays disabled so the bar can't
		// close with items in it.
		int filledSlots = 0;
		for (int i = 0; i < combSlots.Length; i++){
			if(combSlots[i].droppedSlot != null)
			  filledSlots++;
		}
		if(filledSlots >= 2){
		cmbactbtn.Enable();
		}else{
		cmbbtn.Enable();
		}
		if(filledSlots >= 1){
			invbtn.Disable();
		}else{
			invbtn.Enable();
		}
		scrlSx.Enable();
		scrlDx.Enable();
		// The back button follows the same rule used after a scene load, plus HONoBackCheck for
		// finished hidden-object scenes with questionmarks left.
		if (HONoBackCheck() || level == UDEA.GameKeys.Value("noback", "value") || (UDEA.GameKeys.Valuei("daystate", "value") == 1 && UDEA.GameKeys.isStringEmpty(level, "destd")) || (UDEA.GameKeys.Valuei("daystate", "value") == 0 && UDEA.GameKeys.isStringEmpty(level, "destn"))) {
			setBackButton(false);
		}else
			setBackButton(true);
		if (UDEA.GameKeys.isStringEmpty(level, "clock")) {
			clockBtn.Disable();
			statu.IsVisible = false;
		} else if (UDEA.GameKeys.Valuei("orologio_completo", "value") == 0) {
			clockBtn.IsVisible = false;
			statu.IsVisible = false;
		} else {
			clockBtn.Enable();
			statu.IsVisible = true;
		}
		menuBtn.Enable();
		cmlData diffskill = UDEA.GameKeys.GetFirstNodeOfType("difficulty");
		float cooldown = diffskill.Float("helpcooldown_" + diffskill.String("value"));
		if (cooldown <= 0) {
			helpBtn.Disable();
		}else if(!helpCooldown.IsPlaying){
			helpBtn.Enable();
		}
		teleButton.Enable();
		diaryBtn.Enable();
		mapBtn.Enable();
		
		//ELEMENTI DEL MENU
		slot[] allslots = invScrl.GetComponentsInChildren<slot>();
		foreach(slot slt in allslots){
			if(!slt.isCombDrop){
				slt.setUsability(false);
			}
		}
		//combiner background
		dfSprite[] cmblist = cmbScrl.GetComponentsInChildren<dfSprite>();
		foreach(dfSprite sprt in cmblist){
			sprt.Opacity = 1;
		}
		cmbScrl.Enable();
		//mappetta
		if(UDEA.GameKeys.Valuei("mappattiva", "value") == 1 && !mapEx.Contains(level)){
			realMapBtn.Enable();
		}else{
			realMapBtn.Disable();
		}
		//guiModeButton
		guideBtn.Enable();
		
		
		
	}else{
		sC.noInput = true;
		invbtn.Disable();
		cmbbtn.Disable();
		cmbactbtn.Disable();
		scrlSx.Disable();
		scrlDx.Disable();
		setBackButton(false);
		clockBtn.Disable();
		statu.IsVisible = false;
		menuBtn.Disable();
		helpBtn.Disable();
		teleButton.Disable();
		diaryBtn.Disable();
		mapBtn.Disable();
		
		//ELEMENTI DEL MENU
		slot[] allslots = invScrl.GetComponentsInChildren<slot>();
		// Any zoomed slot is zoomed out before the slots are locked.
		otherSlotDezoom(null);
		foreach(slot slt in allslots){
			slt.setUsability(true);
		}
		cmbScrl.Disable();
		dfSprite[] cmblist = cmbScrl.GetComponentsInChildren<dfSprite>();
		foreach(dfSprite sprt in cmblist){
			sprt.Opacity = 0.5f;
		}
		//mappatta
		realMapBtn.Disable();
		//guiModeButton
		guideBtn.Disable();
	}
  }
  private void delaiedctxt(){
    UDEA.GameKeys.Subtract(level, 1, "txc");
  }
  public void action(ente enteObj){
  }
  /// <summary>
  /// Stores the new value and raises visibilityCheck with null arguments so subscribers read
  /// clupApertoGlobal again.
  /// </summary>
  public void clupSwitch(bool newVal){
	  clupApertoGlobal = newVal;
	  if(visibilityCheck != null){
		visibilityCheck(null, null);
	  }
  }
  public void reCheckVisibility() {
	if(visibilityCheck != null){
		visibilityCheck(null, null);
	}
  }
	/// <summary>
	/// Runs when the black fade starts: a start value of 0 means fading to black, so the loading
	/// panel fades in with its spinner; a start of 1 means a scene is appearing, so the panel and
	/// spinner stop. Other start values change nothing.
	/// </summary>
	private void operWindowPanel() {
		if (black.StartValue == 0) {
			panWindowed.gameObject.SetActive(true);
			panWindowed.Opacity = 0;
			windowedPanelFader.StartValue = 0;
			windowedPanelFader.EndValue = 1;
			panWindowed.Enable();
			panWindowed.Show();
			panWindowed.BringToFront ();
			windowedPanelFader.Play();
			loadingRotellaTween.Play ();
		} else if (black.StartValue == 1) {
			windowedPanelFader.Stop();
			loadingRotellaTween.Stop ();
			panWindowed.Hide();
			panWindowed.Disable();
			panWindowed.gameObject.SetActive(false);
		}
	}
	private void showGuidePag() {
		// The page id is pagGuida padded to five digits; page 7 becomes "00007".
		string CodiceId = pagGuida.ToString("D5");
        tempGuideData = guidoGuidi.guida(CodiceId);	
        guidaHead.Text = tempGuideData.titolo;
        guidaContent.Text = tempGuideData.contenuto;
        guidaPag.Text = tempGuideData.pagine;
		bool haschemi = false;
		if(tempGuideData.pix != null && tempGuideData.pix.Length > 0) {
			haschemi = true;
		}
		// Every guide picture is reset; when the page has pictures, the first pix.Length slots
		// receive them and the rest are cleared.
		for(int i = 0; i < spriteScreensGuida.Length; i++) {
			spriteScreensGuida[i].quickReset();
			if( haschemi ) {
				if(i < tempGuideData.pix.Length) {
					spriteScreensGuida[i].setPix(tempGuideData.pix[i]);
				}else {
					spriteScreensGuida[i].setPix(null);
				}
			}else {
				spriteScreensGuida[i].setPix(null);
			}
		}
	}
	/// <summary>
	/// incr 0 jumps to page val, any other incr moves relative to the current page, and the result
	/// is kept within 0 to last() - 1; for example, page 4 with incr 3 and last() 6 gives 7, which
	/// becomes 5.
	/// </summary>
	public void jumpGuida(int val, int incr = 0) {
		if(incr == 0) {
			pagGuida = val;
		}else {
			pagGuida += incr;
		}
		int lastindex= guidoGuidi.last();
		if(pagGuida < 0) {
			pagGuida = 0;
		}
		if(pagGuida >= lastindex) {
			pagGuida = lastindex - 1;
		}
		quickSetGuideIndice(false);
		quickSetGuideContent(true);
		panGuideContent.Enable();
		showGuidePag();
	}
	private void quickHidePanGuide() {
		//usata in set gc
		panGuide.Opacity = 0;
		panGuide.Hide();
		panGuide.Disable();
		panGuide.gameObject.SetActive(false);
	}
	/// <summary>
	/// Sets the component's enabled flag and its visibility together, so the index and content
	/// panels never stay visible while disabled.
	/// </summary>
	private void quickSetGuideIndice(bool val) {
		panGuideIndice.enabled = val;
		if(!val){
			panGuideIndice.Hide();
		}else{
			panGuideIndice.Show();
		}
	}
	private void quickSetGuideContent(bool val) {
		panGuideContent.enabled = val;
		if(!val){
			panGuideContent.Hide();
		}else{
			panGuideContent.Show();
		}
	}
	public void OnGuideIndexButton(dfControl control, dfMouseEventArgs mouseEvent) {
        quickSetGuideIndice(true);
		quickSetGuideContent(false);
	}
	/// <summary>
	/// Fades the guide out; OnGuideTweenEnded deactivates it once opacity reaches 0.
	/// </summary>
	public void OnGuideButtonClose(dfControl control, dfMouseEventArgs mouseEvent) {
		overlayOps = false;
		panGuide.Disable();
		panGuideTween.StartValue = 1.0f;
		panGuideTween.EndValue = 0.0f;
		panGuideTween.Play();
	}	
	/// <summary>
	/// Always opens on the index page and fades from 0 to 1.
	/// </summary>
	public void OnGuideButton(dfControl control, dfMouseEventArgs mouseEvent) {
		overlayOps = true;
		panGuide.gameObject.SetActive(true);
		panGuide.Show();
		panGuide.Enable();
		OnGuideIndexButton(control, mouseEvent);
		panGuideTween.StartValue = 0.0f;
		panGuideTween.EndValue = 1.0f;
		panGuideTween.Play();
	}
	/// <summary>
	/// Called at the end of both fades; only a finished fade-out (opacity 0) tears the panel down.
	/// </summary>
	private void OnGuideTweenEnded() {
		if(panGuide.Opacity == 0.0f) {
			quickHidePanGuide();
		}
	}
	/// <summary>
	/// Activates the map-arrival graphic and starts its four tweens together; the end of the
	/// Vector3 tween hides it again and enables the map button.
	/// </summary>
	private void insediaMappa() {
		insediaMappaGo();
		//animazione del coso
		mappaGetInFloat.Play();
		mappaGetInV2.Play();
		mappaGetInV3.Play();
		mappaGetInRot.Play();
	}
	private void OnInsediaMapComplete() {
		insediaMappaHide();
		realMapBtn.Enable();
	}
	private void insediaMappaHide() {
		mappaGetInTexture.Opacity = 0;
		mappaGetInTexture.gameObject.SetActive(false);		
		mappaGetInPanel.gameObject.SetActive(false);
	}
	private void insediaMappaGo(){
		mappaGetInPanel.gameObject.SetActive(true);
		mappaGetInTexture.gameObject.SetActive(true);
	}
	public void prepareMap() {
		// "mapignore" is a comma- or space-separated list of scenes from which the full map can't
		// be opened.
		mapEx = UDEA.GameKeys.Value("mapignore", "value").Trim().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
	}
	
	//jump controls, settaggi panel e setta title
	public void OnRealMapButton(dfControl control, dfMouseEventArgs mouseEvent) {
		if (backblock)  
			return;		
		
		guiOps = true;
		mapCursorOverride = true;
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		panMap.gameObject.SetActive(true);
		panMap.Opacity = 0;
		panMap.BringToFront();
		
		//scoverta mappa
		List<cmlData> mapaccess = UDEA.GameKeys.DataWithField("visitata", "1", false);
		mapaccess.Sort((x,y) => x.data_type.CompareTo(y.data_type));
		//reset minigioco
		sceneNextHelp = string.Empty;
		HelpManager.GetHint(true);
		//dscr bottone - prendo il dato
		string dscrScena = mapaccess.Find(obj => obj.data_type == level).String("dscrscn");			
			
		//tutti i panel fuori
		elementiPannelliDetail.ForEach(obj => obj.quickOut()); // resetta tutti i panel	
		//accendi tutti i tappi
		elementiMappe.ForEach(obj => obj.accendiTappo());
		//reset area
		elementiArea.ForEach(obj => obj.resetta());
		//bottoni navigazione
		elementiJumpButton.ForEach(obj => obj.setDefaults(level, dscrScena));
		int j = 0;
		foreach(cmlData element in mapaccess){
			for (; j < elementiMappe.Count; j++){
				if(element.data_type == elementiMappe[j].id){
					elementiMappe[j].setupMe(element, level);
					break;				
				}
			}
			// Once j has passed the last map element, the remaining visited scenes can't match, so
			// the scan stops.
			if(j >= elementiMappe.Count) {
				break;
			}
		}	
		
		mapaccess.Clear ();
		mapaccess = null;
		// Opening the map closes the map tutorial box if that is the one showing.
		if (sC.tutoOpen) {
			if (tempTutorData.datatype == mapDocetCode) {
				hideTutoBox ();
			}
		}

		panMap.Show();
		mainMapTween.StartValue = 0;
		mainMapTween.EndValue = 1;
		panMap.IsInteractive = true;
		mainMapTween.Play();
		//bagnata
		if(mappaBagnataToken != string.Empty) {
			cmlData temp = UDEA.GameKeys.GetFirstNodeOfType(mappaBagnataToken);
			if(temp.Int("value") == 1 && temp.Int("vis") == 0) {
				UDEA.GameKeys.Seti(mappaBagnataToken, 1, "vis");
				ttx.showText(babel.trd(mappaBagnataMsg), "invback_faded");
			}
		}
	}
	/// <summary>
	/// The click sounds play even when the tween is still running; only the fade itself is skipped
	/// then.
	/// </summary>
	public void OnInfoMapCloseButton(dfControl control, dfMouseEventArgs mouseEvent) {
		guiOps = true;
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		AudioSourceExtensions.slPlay(disappearSound);
		if(infoMapTween.IsPlaying)
			return;
		infoMapPanel.Opacity = 1;
		infoMapTween.StartValue = 1f;
		infoMapTween.EndValue = 0f;
		infoMapTween.Play();
	}
	public void OnInfoMapButton(dfControl control, dfMouseEventArgs mouseEvent) {
		guiOps = true;
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		AudioSourceExtensions.slPlay(appearSound);
		if(infoMapTween.IsPlaying)
			return;
		infoMapPanel.Opacity = 0;
		infoMapPanel.Enable();
		infoMapPanel.Show();
		infoMapPanel.IsInteractive = true;
		infoMapTween.StartValue = 0f;
		infoMapTween.EndValue = 1f;
		infoMapTween.Play();
	}
	/// <summary>
	/// Runs at the end of both info fades; only the fade to 0 makes the panel non-interactive,
	/// hidden and disabled.
	/// </summary>
	public void OnInfoMapFadeEnd() {
		if(infoMapPanel.Opacity == 0) {
			infoMapPanel.IsInteractive = false;
			infoMapPanel.Hide();
			infoMapPanel.Disable();
		}
	}
	//mappa in chiusura normale o grande
	public void OnCloseMapButton(dfControl control, dfMouseEventArgs mouseEvent) {
		guiOps = true;
		mapCursorOverride = false;
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		mapGetOut();
	}
	/// <summary>
	/// Stops any "travel to" notice and fades the map from 1 to 0; OnMainMapFadeEnd finishes
	/// closing.
	/// </summary>
	private void mapGetOut() {
		AudioSourceExtensions.slPlay(disappearSound);
		//tween della mappa
		mainMapTween.StartValue = 1;
		mainMapTween.EndValue = 0;
		mapNotifyTravelTo.Stop();
		mapNotifyText.Opacity = 0;
		mainMapTween.Play();
	}
	/// <summary>
	/// An opacity of 1 means the map has just opened, so it is enabled and overlayOps is set; any
	/// other value deactivates the whole map and clears guiOps and overlayOps.
	/// </summary>
	public void OnMainMapFadeEnd() {
		if(panMap.Opacity == 1) {
			panMap.Enable();
			overlayOps = true;
		}else {
			panMap.Opacity = 0;
			panMap.Disable();
			panMap.Hide();
			panMap.gameObject.SetActive(false);
			overlayOps = false;
			guiOps = false;
		}
	}
	//viaggio da mappa a scena
	public void fromMapToScene(string scn) {
		if(scn == level){
			return;
		}
		if(mainMapTween.IsPlaying) {
			mainMapTween.Stop();
		}
		mapGetOut();
		if (backblock)  {
			return;
		}
		backblock = true;
		scenaTeleport(scn);
		
	}
	public void prepareTutorDone() {
		// Loads the ids of tutorial boxes already shown from "fatti", so doShowTutoBox skips them
		// across sessions.
		string[] data = UDEA.GameKeys.Value("tutorialLevel", "fatti").Split(',');
		foreach(string cosa in data){
			tutoListDone.Add(cosa);
		}
	}

	/// <summary>
	/// Only one code is stored: a second call before the first fires replaces it, and whichever
	/// delayed call fires first shows that code and cancels the other.
	/// </summary>
	public void showTutorBoxDelayed(string doce, float rit) {
		tempTutorString = doce;
		Invoke("doShowTutorBoxDelayed", rit);
	}
	private void doShowTutorBoxDelayed() {
		showTutoBox(docet.tutor(tempTutorString));
		tempTutorString = string.Empty;
		CancelInvoke("doShowTutorBoxDelayed");
	}
	
	/// <summary>
	/// A null set clears the pending box; otherwise the box appears after the set's own ritardo
	/// delay.
	/// </summary>
	public void showTutoBox(docet.docetSet passTutorData) {
		if(passTutorData == null) {
			tempTutorData = null;
			return;
		}
		tempTutorData = passTutorData;
		Invoke("doShowTutoBox", tempTutorData.ritardo);
	}
	public void doShowTutoBox() {
		if(tempTutorData == null) {
			return;
		}
		// Each tutorial box is shown only once: its id is added to tutoListDone and written back
		// to "tutorialLevel"/"fatti" as a comma-joined list before the box is built.
		if(tutoListDone.Contains(tempTutorData.datatype)) {
			return;
		}
		tutoListDone.Add(tempTutorData.datatype);
		UDEA.GameKeys.Set(
			"tutorialLevel",
			string.Join(",", tutoListDone.ToArray()),		
			"fatti"
			
		);
		GameObject newBlock = null;
		// Blocking boxes place a copy of bloccoTutor at the origin of the scene base, with the
		// sorting layer and order from the tutorial data.
		if(tempTutorData.isBlock) {
			newBlock = (GameObject)Instantiate(bloccoTutor);
			Transform newBlockT = newBlock.transform;
			newBlockT.parent = sC.screenController.scenaBase;
			newBlockT.localPosition = Vector3.zero;
			newBlockT.localScale = Vector3.one;
			SpriteRenderer childSprite = newBlockT.GetComponent<SpriteRenderer>();
			childSprite.sortingLayerName = tempTutorData.layName;
			childSprite.renderer.sortingOrder = tempTutorData.layOrd;
		}
		//box e tutto, deve esserci il tag con il nome dell'id nel caso si disattivi
		tutorBox.gameObject.SetActive(true);
		tutorBox.getIn(tempTutorData.boxPos, newBlock, tempTutorData.msg, tempTutorData.actOut, tempTutorData.datatype, tempTutorData.miniGameIcons);
		//aggiungo frecce
		if(basefreccia != null && basefreccia.Length > 0) {
			foreach(GameObject arrow in basefreccia) {
				Destroy(arrow);
			}			
		}
		basefreccia = new GameObject[tempTutorData.arrowPos.Length];
		for(int i = 0; i < tempTutorData.arrowPos.Length; i++) {
			basefreccia[i] = (GameObject)Instantiate(frecciaBase, tempTutorData.arrowPos[i], Quaternion.Euler(0, 0, tempTutorData.arrowRot[i]));
			basefreccia[i].tag = "tutoArrow";
			if(tempTutorData.padre[i] != null){
				// Arrows are parented by the name of their target's parent: the inventory gets
				// panCentro, the inventory buttons get the target at its origin, text gets the
				// target while keeping world position, and anything else gets this object.
				if(tempTutorData.padre[i].parent.name == nomeFisicoInventario){				
					basefreccia[i].transform.parent = panCentro.transform;
					
				}else if(tempTutorData.padre[i].parent.name == nomeFisicoTastiInv){				
					basefreccia[i].transform.parent = tempTutorData.padre[i];
					basefreccia[i].transform.localPosition = Vector3.zero;
				}else if(tempTutorData.padre[i].parent.name == nomeFisicoText){				
					basefreccia[i].transform.parent = tempTutorData.padre[i];
				}else {	
					basefreccia[i].transform.parent = base.transform;
				}
			}else{
				basefreccia[i].transform.parent = base.transform;
			}
			basefreccia[i].GetComponentInChildren<dfSprite>().BringToFront();			
		}
		if(tempTutorData.openInv) {
			OpenInventory();
		}
		if(tempTutorData.openComb) {
			OpenCombiner();
		}
		//back
		setBackButton(false);
		CancelInvoke("doShowTutoBox");
	}
	/// <summary>
	/// Does nothing unless sC.tutoOpen; otherwise clears the pending data and restores the back
	/// button by the same rule as utilizationSet.
	/// </summary>
	public void hideTutoBox() {
		if(!sC.tutoOpen) {
			return;
		}
		tempTutorData = null;
		tutorBox.getOut();
		//back
		if (HONoBackCheck() || level == UDEA.GameKeys.Value("noback", "value") || (UDEA.GameKeys.Valuei("daystate", "value") == 1 && UDEA.GameKeys.isStringEmpty(level, "destd")) || (UDEA.GameKeys.Valuei("daystate", "value") == 0 && UDEA.GameKeys.isStringEmpty(level, "destn"))) {
			setBackButton(false);
		}else {
			setBackButton(true);
		}
	}
	public void destroyTutoFreccie() {		
		//utile per i pezzi non cliccabili
		if(basefreccia != null && basefreccia.Length > 0) {
			foreach(GameObject arrow in basefreccia) {
				Destroy(arrow);
			}			
		}
	}
	public void reShowTutoBox() {
		if(!sC.tutoOpen) {
			return;
		}
		tutorBox.reShow();
	}
	public void OnSkipButton(dfControl control, dfMouseEventArgs mouseEvent) {
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		// Subscribers handle the skip itself; this method only raises the event and logs an
		// analytics event.
		if(skipEvent != null) {
			skipEvent(null, null);
		}		
		var param = 1;
			UnityAnalytics.CustomEvent("Tunnel3DSkip", new Dictionary<string, object> {
				{"par", param}
			});	
	}
	/// <summary>
	/// Fades the skip button in or out; OnSkipBtnFadeComplete tells the direction from EndValue and
	/// enables or hides it at the end.
	/// </summary>
	public void skipButtonStatus(bool op) {
		if(op) {
			skipBtn.Opacity = 0;
			skipBtn.Show();
			skipBtnTwn.StartValue = 0;
			skipBtnTwn.EndValue = 1;
			skipBtnTwn.Play();
		}else {
			skipBtn.Opacity = 1;
			skipBtnTwn.StartValue = 1;
			skipBtnTwn.EndValue = 0;
			skipBtnTwn.Play();
		}
	}
	public void OnSkipBtnFadeComplete() {
		if(skipBtnTwn.EndValue == 1) {
			skipBtn.Opacity = 1;
			skipBtn.Enable();
		}else {
			skipBtn.Opacity = 0;
			skipBtn.Disable();
			skipBtn.Hide();
		}
	}
	/// <summary>
	/// combFull is first the last filled slot index plus one; if every slot before it is filled and
	/// the bar isn't full, one more width is added for the next free slot. With 4 slots and slots 0
	/// and 1 filled the bar is 3 × 62 = 186 wide; with only slot 2 filled it is 3 × 62 as well;
	/// with none it is 62; with all 4 it is 248.
	/// </summary>
	public void combRefresh(bool spz = false) {
		otherSlotDezoom(null);
		int combCount = 0, combFull = -1;
		bool allslots = true;
		for (int i = combSlots.Length-1; i >= 0; i--){
			if(combSlots[i].droppedSlot != null){
			  combFull = i + 1;
			  break;
			}
		}
		if(combFull == -1)
			combFull = 0;
		//conta dopo il primo vuoto dall'ultimo elemento
		if (combFull >= 1 && combFull < combSlots.Length){
			for (int i = 0; i < combFull; i++){
				if(combSlots[i].droppedSlot == null) {
					allslots = false;
				}
			}
			if (allslots) {
				combFull++;
			}
		}
		// The tween starts from its previous target, so each refresh animates from the last width
		// to the new one.
		combSize.StartValue = combSize.EndValue;
		combSize.EndValue = new Vector2(combFull * 62 + (combFull == 0 ? 62 : 0), combSize.EndValue.y);
		//reset
		combFull = 0;
		// combFull is reused as a count of filled slots: any filled slot swaps in the combine
		// button and locks the inventory button.
		for (int i = 0; i < combSlots.Length; i++){
			if(combSlots[i].droppedSlot != null){
			  combFull++;
			}
		}
		if(combFull >= 1){
			cmbbtn.Hide();
			cmbbtn.Disable();
			cmbactbtn.Show();
			cmbactbtn.Enable();
		}else{
			cmbbtn.Show();
			cmbbtn.Enable();
			cmbactbtn.Hide();
			cmbactbtn.Disable();
		}
		
		if(combFull >= 1){
			invbtn.Disable();
		}else{
			invbtn.Enable();
		}
		combSize.Play();
	}
	/// <summary>
	/// Empties every slot, shrinks the bar, plays the glow and sound, then adds the resulting item
	/// straight to the inventory at the mouse position; cmbGo toggles the combiner afterwards.
	/// </summary>
	public void combDone(string id){
		for(int i = 0; i < combSlots.Length; i++){         
			combSlots[i].purge();
		}
		combRefresh();
		cmbGlow.Play();
		AudioSourceExtensions.slPlay(combDoneSound);
		itemTake(null, Input.mousePosition, sC.cameraMain.GetComponent<sC>().scenaBase.position, id);
		cmbGo();
	}
	//bottone back
	public void combBackAll(){
		StartCoroutine("doCombBackAll");		
	}
	/// <summary>
	/// Sends the slots back one at a time, 0.1 seconds apart, and resizes the bar only after the
	/// last one.
	/// </summary>
	private System.Collections.IEnumerator doCombBackAll(){
		int i;
		for(i = 0; i < combSlots.Length; i++){			
			combSlots[i].backMe();
			yield return new WaitForSeconds (0.1f);
			yield return new WaitForEndOfFrame ();
		}
		combRefresh();
		StopCoroutine ("doCombBackAll");
	}
	//liste
	private void OnListBoxTweenEnd() {
		Vector3 temp = taskListTween.EndValue;
		taskListTween.EndValue = taskListTween.StartValue;
		taskListTween.StartValue = temp;
		mapBtn.Enable();
		taskListOpen = !taskListOpen;
	}
	/// <summary>
	/// Besides moving the list, stops the task sparks and closes the task tutorial box if it is
	/// showing.
	/// </summary>
	public void OnMapButton(dfControl control, dfMouseEventArgs mouseEvent) {
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		var param = 1;
			UnityAnalytics.CustomEvent("TaskListShow", new Dictionary<string, object> {
				{"par", param}
			});
		guiOps = true;
		sparkTask.Stop ();
		doTaskListMove ();
		if (sC.tutoOpen) {
			if (tempTutorData.datatype == taskDocetCode) {
				hideTutoBox ();
			}
		}
	}
	private void doTaskListMove() {
		AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
		mapBtn.Disable();	
		taskListTween.Play();
	}
	public void closeTaskList() {
		// Closes only when the list is open and not moving, since the button is disabled during
		// motion.
		if(taskListOpen && mapBtn.IsEnabled) {
			doTaskListMove();
		}
	}
	/// <summary>
	/// Invoked with the delay from showTaskEvent; taskNotMode true (task added) plays sparks and
	/// hides the cup, false shows the cup. The text is filled in later by timedNotifyRefresh.
	/// </summary>
	private void showTaskNotify() {
		taskNotifyTxt.gameObject.SetActive(true);
		taskNotifyTxt.Enable();
		taskNotifyTxt.Show();
		taskNotifyTxt.Opacity = 0;
		
		backTaskNotif.gameObject.SetActive(true);
		backTaskNotif.Enable();
		backTaskNotif.Show();
		backTaskNotif.Opacity = 0;
		if(taskNotMode)	{
			cupTexture.Hide();
			sparkTask.Play();
		}else {
			cupTexture.Show();
		}
		
		
		taskNotifyTxt.AutoSize = true;
		StartCoroutine("timedNotifyRefresh");
		CancelInvoke("showTaskNotify");
	}
	/// <summary>
	/// Waits several frames between steps so the auto-sized label has measured its new text before
	/// its width is read; the background is then 2.5 times the text width and auto-size is turned
	/// off so the tween doesn't resize it.
	/// </summary>
	private System.Collections.IEnumerator timedNotifyRefresh(){
		yield return null;
		yield return null;
		yield return null;
		taskNotifTitle.Text = (taskNotMode == true)?babel.trd("l000602"):babel.trd("l000603");
		taskNotifyTxt.Text = taskNotTxt;
		yield return null;										//dopo autosize delay obbligatorio
		yield return null;
		yield return null;
		backTaskNotif.Width = taskNotifyTxt.Width * 2.5f;
		yield return null;
		yield return null;
		yield return null;
		float sx = taskNotifyTxt.Width;
		float sy = taskNotifyTxt.Height;
		yield return null;
		yield return null;
		yield return null;
		taskNotifyTxt.AutoSize = false;

		if(taskNotMode) {
			AudioSourceExtensions.slPlay(taskInSound);
		}else {
			AudioSourceExtensions.slPlay(taskOutSound);
		}
		taskNotifyTween.Play();

		CancelInvoke("backTaskNotifOpacity");
		// Every 0.01 seconds the background is set to half the text's opacity, so it follows the
		// notification tween.
		InvokeRepeating("backTaskNotifOpacity",0, 0.01f);
		StopCoroutine("timedNotifyRefresh");
	}
	private void backTaskNotifOpacity() {
		backTaskNotif.Opacity = taskNotifyTxt.Opacity * 0.5f;
	}
	/// <summary>
	/// Acts only while the notification tween runs: it stops it and fades the text out by hand over
	/// about half a second (Time.deltaTime × 2 per frame), then hides everything.
	/// </summary>
	public void forceCloseTaskNotify() {
		CancelInvoke("backTaskNotifOpacity");
		if(taskNotifyTween.IsPlaying) {
			taskNotifyTween.Stop();
			StartCoroutine("doForceCloseTaskNotify");
		}
	}
	private System.Collections.IEnumerator doForceCloseTaskNotify() {
		for(float i = 0; i <= 1; i += Time.deltaTime * 2) {
			taskNotifyTxt.Opacity = Mathf.Lerp(1, 0, i);
			backTaskNotif.Opacity = taskNotifyTxt.Opacity * 0.5f;
			yield return new WaitForEndOfFrame();
		}
		hideTaskNotify();
		StopCoroutine("doForceCloseTaskNotify");
		CancelInvoke("backTaskNotifOpacity");
	}
	/// <summary>
	/// Auto-size is turned back on so the next notification measures its text again.
	/// </summary>
	private void hideTaskNotify() {
		CancelInvoke("backTaskNotifOpacity");
		taskNotifyTxt.Opacity = 0;
		taskNotifyTxt.Hide();
		taskNotifyTxt.AutoSize = true;
		taskNotifyTxt.Disable();
		taskNotifyTxt.gameObject.SetActive(false);
		backTaskNotif.Opacity = 0;
		backTaskNotif.Hide();
		backTaskNotif.Disable();
		backTaskNotif.gameObject.SetActive(false);
	}
  /// <summary>
  /// Both task keys are comma- or space-separated id lists; they are loaded into memory without
  /// notifications.
  /// </summary>
  public void prepareTaskList () {
    cmlData taskelems = UDEA.GameKeys.GetFirstNodeOfType("taskelems");
    
    string[] ta = taskelems.String("value").Trim().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
    foreach (string task in ta) {
      taskList.Add(task);
	}
	string[] tf = taskelems.String("fatti").Trim().Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
	foreach (string taskf in tf) {
		taskListDone.Add(taskf);
	}
	ta = null;
	tf = null;
    refreshTaskNotes();
  }
  /// <summary>
  /// A name already in taskListDone is ignored, so a task is added only once even after it has been
  /// removed. With stato true the two lists are written back and a notification is scheduled.
  /// </summary>
  void addToTaskList(string nome, bool stato = true){
	if(taskListDone.Contains(nome)){
      return;
	}
    taskList.Add(nome);
	taskListDone.Add(nome);
	if (stato) {
		UDEA.GameKeys.Set(
			"taskelems",
			string.Join(",", taskList.ToArray()),		
			"value"
		);
		
		UDEA.GameKeys.Set(
			"taskelems",
			string.Join(",", taskListDone.ToArray()),		
			"fatti"
		);
		showTaskEvent (nome, true);
	}
	refreshTaskNotes();
	
  }
  /// <summary>
  /// Removes from the open list only and saves it; the name stays in taskListDone, so a later value
  /// of 1 for it adds nothing.
  /// </summary>
  void removeFromTaskList(string nome){
	if(!taskList.Contains(nome)){
      return;
	}
    taskList.Remove(nome);
    string ret = string.Empty;
	UDEA.GameKeys.Set(
		"taskelems",
		string.Join(",", taskList.ToArray()),		
		"value"
	);
	showTaskEvent (nome, false);
	refreshTaskNotes();
  }
	/// <summary>
	/// The notice waits for the task's "dly" seconds; removals use "dlyo" instead when that key is
	/// not empty.
	/// </summary>
	private void showTaskEvent( string nome, bool added) {
		cmlData temp = UDEA.GameKeys.GetFirstNodeOfType(nome);
		taskNotTxt = babel.trd(temp.String("desc"));
		taskNotMode = added;
		float delay = temp.Float("dly");
		if(!added) {
			if(temp.String("dlyo") != string.Empty) {
				delay = temp.Float("dlyo");
			}
		}
		Invoke("showTaskNotify", delay);
	}
	private void refreshTaskNotes() {
		
		taskListTitle.Text = babel.trd("l000604");
		//ho un array e mi serve l'array in invertito, quindi - 1 per(tii) fissa la size decrementerò il counter
		
		taskListElenco.Text = string.Empty;
		// Lists the newest task first and replaces the two-character sequence backslash-n in
		// descriptions with a space so each task fits on one line.
		for(int i = taskList.Count - 1; i >= 0; i--) {
			taskListElenco.Text += "- ";
			taskListElenco.Text += babel.trd(UDEA.GameKeys.Value(taskList[i], "desc")).Replace("\\n", " ");
			if(i > 0) {
			taskListElenco.Text += "\n";
			}
		}
		if(taskList.Count == 0) {//per mantenere altezza task note
			taskListElenco.Text = "                                                       ";
		}
	}
  /// <summary>
  /// Loads the saved diary ids with gstate false, so no save, sound or animation happens during
  /// loading.
  /// </summary>
  public void prepareDiary (){
    string[] haveDiary = UDEA.GameKeys.Value("diaryelems", "value").Split(',');
    foreach (string dia in haveDiary){
      addToDiary(dia.Trim(), false);
    }
  }
  /// <summary>
  /// Duplicates are ignored. A new entry is saved as a comma-joined list; unless the diary
  /// animation is already running, diaryNotif 1 starts the notification sequence that diaryEnded
  /// continues.
  /// </summary>
  public void addToDiary(string val, bool gstate = true){
	if(diaryList.Contains(val)){
      return;
	}
    diaryList.Add(val);
    if(gstate){
      UDEA.GameKeys.Set(
        "diaryelems",
        string.Join(",", diaryList.ToArray()),
        "value"
      );
      if (!diaryNewNote.isPlaying){
        AudioSourceExtensions.slPlay(diaryNewNote);
      }
      if (!diaryIn.IsPlaying && !penIn.IsPlaying){
        diaryNotif = 1;
        guiOps = true;
        diaryIn.Play();
        penIn.Play();
      }
    }
  }
  /// <summary>
  /// "blank" maps to one shared resource; every other id gets the language prefix, as in "diario/"
  /// + sysLang + "_" + id.
  /// </summary>
  string diaryLang(string val){
    if (val == "blank"){
      return "diario/" + val;
    }else{
      return "diario/" + sC.sysLang + "_" + val;
    }
  }
  /// <summary>
  /// "poz" is the index of the left page. The previous textures are unloaded first, the body uses
  /// dPagA only on the first spread, and the right page is empty when poz is the last entry; with 5
  /// entries and poz 4, the left page shows entry 4 and the right one nothing.
  /// </summary>
  private void showDiaryPages(){
	Resources.UnloadAsset(diaryPagA.Texture);
	Resources.UnloadAsset(diaryPagB.Texture);
	diaryPagA.Texture = null;
	diaryPagB.Texture = null;
		int cnt = UDEA.GameKeys.Valuei("diaryelems", "poz");
    if (cnt == 0){
      diaryBody.Texture = dPagA;
    }else{
      diaryBody.Texture = dPagB;
    }
	diaryPagA.Texture = Resources.Load(diaryLang(diaryList[cnt])) as Texture2D;
    cnt++;
    if (cnt < diaryList.Count){
      diaryPagB.Texture = Resources.Load(diaryLang(diaryList[cnt])) as Texture2D;
    }else{
      diaryPagB.Texture = null;
    }
  }
  public void OnDiaryNext(dfControl control, dfMouseEventArgs mouseEvent){
    int cnt = UDEA.GameKeys.Valuei("diaryelems", "poz");
    // Moves forward only when a left page exists two entries on: with 5 entries, poz 2 goes to 4,
    // but poz 4 stays.
    if (cnt + 2 < diaryList.Count){
      cnt += 2;
      UDEA.GameKeys.Seti("diaryelems", cnt, "poz");
      diaryOps();
    }
  }
  public void OnDiaryPrev(dfControl control, dfMouseEventArgs mouseEvent){
    int cnt = UDEA.GameKeys.Valuei("diaryelems", "poz");
    if (cnt - 2 >= 0){
      cnt -= 2;
      UDEA.GameKeys.Seti("diaryelems", cnt, "poz");
      diaryOps();
    }
  }
  void diaryOps(){
    AudioSourceExtensions.slPlay(diaryPageTurn, 0.9f, 1.1f);
    showDiaryPages();
  }
  public void OnDiaryButton(dfControl control, dfMouseEventArgs mouseEvent){
    guiOps = true;
    if ((!diaryIn.IsPlaying) && (!penIn.IsPlaying)){
      if (spark.isPlaying){
        spark.Stop();
      }
      diaryIn.Play();
      if (panDiary.Opacity == 0){
		panDiary.gameObject.SetActive(true);
        panDiary.Enable();
        panDiary.Show();
        panDiary.BringToFront();
        // Opening jumps to the spread holding the newest entry: 5 entries give (4 / 2) × 2 = 4, 4
        // entries give (3 / 2) × 2 = 2 with integer division.
        UDEA.GameKeys.Seti(
          "diaryelems",
          Mathf.FloorToInt((diaryList.Count - 1) / 2) * 2, //arrotondo per difetto e poi * 2,
          "poz"
        );
        // Scales the diary with the camera aspect ratio: 1.249 gives 1, about 1.778 gives 1.22,
        // and values outside that range are clamped.
        float sc = Mathf.Clamp(Mathf.Lerp(1, 1.22f, (sC.cameraMain.aspect - 1.2490f) / 0.529f), 1, 1.22f);
        diarioTrn.localScale = Vector3.one * sc;
        showDiaryPages();                
      }
      AudioSourceExtensions.slPlay(diaryOpen, 0.9f, 1.1f);
      diaryTwn.Play();
      var param = 1;
      UnityAnalytics.CustomEvent("ShowDiary", new Dictionary<string, object> {
        {"par", param}
      });
    }
  }
  /// <summary>
  /// Each completion reverses the animation for next time. diaryNotif 1 (set by addToDiary) waits a
  /// second and plays the closing through aspettaDiario, which sets 2; the closing's completion
  /// resets it to 0 and starts the diary sparks.
  /// </summary>
  public void diaryEnded(){
    if (diaryIn.Direction == dfSpriteAnimation.PlayDirection.Forward){
      diaryIn.Direction = dfSpriteAnimation.PlayDirection.Reverse;      
      diaryTwn.StartValue = 1;
      diaryTwn.EndValue = 0;
	  diaryTwn.Length = 0.5f;
      if (diaryNotif == 0){
        guiOps = true;
      }
    }else{
      diaryIn.Direction = dfSpriteAnimation.PlayDirection.Forward;
      diaryTwn.StartValue = 0;
      diaryTwn.EndValue = 1;
	  diaryTwn.Length = 1;
      if (diaryNotif == 0){
        guiOps = false;
      }
    }
    if (diaryNotif == 1){
      Invoke("aspettaDiario", 1);
    }
    if (diaryNotif == 2){
      AudioSourceExtensions.slStop(diaryOpen);
      diaryNotif = 0;
      spark.Play();
      guiOps = false;
    }
  }
  private void aspettaDiario(){
    diaryNotif = 2;
    pennaIn.SpriteName = "penna_in_00";
    AudioSourceExtensions.slPlay(diaryOpen, 0.9f, 1.1f);
    diaryIn.Play();
    penOut.Play();
    penIn.Stop();
  }
  /// <summary>
  /// Runs at the end of the diary fade: opacity 0 closes the diary fully and also the diary
  /// tutorial box; otherwise the diary is open.
  /// </summary>
  public void diaryFade() {
    if(panDiary.Opacity == 0) {
      panDiary.Hide();
      panDiary.Disable();
	  panDiary.gameObject.SetActive(false);
	  overlayOps = false;
		if (sC.tutoOpen) {
			if (tempTutorData.datatype == tutorDocetCode) {
				hideTutoBox ();
			}
		}
		diaryCursorOverride = false;
	  
    }else {
      AudioSourceExtensions.slPlay(diaryPageTurn, 0.9f, 1.1f);
      overlayOps = true;
	  diaryCursorOverride = true;
    }
  }
	public void OnGameModeButton(dfControl control, dfMouseEventArgs mouseEvent) {
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
		gestGameMode.pannelloIn();
	}
	/// <summary>
	/// Saves preferences and game state first, then reads the aid flags again and passes the
	/// difficulty node to every inventory slot, the screen controller, antiTap, each glow reward
	/// still alive, and the hint handler.
	/// </summary>
	public void reSetDifficultyEverywhere() {
		saveUserPrefs ();
		saveData ();
		int i = 0;
		cmlData diffskill = UDEA.GameKeys.GetFirstNodeOfType("difficulty");		
		if(diffskill.Int("mapaid_" + diffskill.String("value")) == 0)
			mapAid = false;
		else
			mapAid = true;
		if(diffskill.Int("cmbaid_" + diffskill.String("value")) == 0)
			cmbAid = false;
		else
			cmbAid = true;

		slot[] allslots = invScrl.GetComponentsInChildren<slot>();
		for(i = 0; i < allslots.Length; i++) {
			allslots[i].reSetDifficulty();
		}		
		sC.screenController.reSetDifficulty(diffskill);
		if(antiTapScript != null) {
			antiTapScript.reSetDifficulty( diffskill);
		}
		if(glowRewardScript.Count > 0) {
			for(i = 0; i < glowRewardScript.Count; i++) {
				if(glowRewardScript[i] != null) {
					glowRewardScript[i].reSetDifficulty(diffskill);
				}
			}
		}
		sC.screenController.suggeHandler.reSetDifficulty(diffskill);
	}
  public void OnOptionsButton(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
	// Caches every sourceAudio in the scene when the panel opens, so the SFX buttons below can
	// update them.
	sAudioInScena = FindObjectsOfType(typeof(sourceAudio)) as sourceAudio[];
	panOptions.Enable();
    panOptions.Show();
    updateAudioValues();        
  }
	private void updateAudioValues(){
		musicVolValue.Text = sC.mM.getMusicVolume().ToString("f2");
		sfxVolValue.Text = UDEA.GameKeys.Valuef("audioSFXvolume", "value").ToString("f2");
	}
	private void updateAudioSources(float val){
		foreach(sourceAudio aScr in sAudioInScena){
			aScr.setVol(val);
		}
	}
	public void OnMusicVolPlusButton(dfControl control, dfMouseEventArgs mouseEvent){
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		float vol = sC.mM.getMusicVolume();
		// Volume moves in steps of 0.1 and is held within 0 to 1; the label shows two decimals,
		// for example 0.70.
		vol += 0.1f;
		if (vol >= 1){
			vol = 1;		
		}
		sC.mM.setMusicVolume(vol);
		updateAudioValues();
	}
	public void OnMusicVolMinusButton(dfControl control, dfMouseEventArgs mouseEvent){
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		float vol = sC.mM.getMusicVolume();
		vol -= 0.1f;
		if (vol <= 0){
			vol = 0;
		}
		sC.mM.setMusicVolume(vol);
		updateAudioValues();
	}
	public void OnSfxVolPlusButton(dfControl control, dfMouseEventArgs mouseEvent){
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		float vol = UDEA.GameKeys.Valuef("audioSFXvolume", "value");
		vol += 0.1f;
		if (vol >= 1){
			vol = 1;		
		}
		UDEA.GameKeys.Setf("audioSFXvolume", vol, "value");
		updateAudioValues();
		updateAudioSources(vol);
	}
	public void OnSfxVolMinusButton(dfControl control, dfMouseEventArgs mouseEvent){
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		float vol = UDEA.GameKeys.Valuef("audioSFXvolume", "value");
		vol -= 0.1f;
		if (vol <= 0){
			vol = 0;
		}
		UDEA.GameKeys.Setf("audioSFXvolume", vol, "value");
		updateAudioValues();
		updateAudioSources(vol);
	}
	public void OnOptionsOkButton(dfControl control, dfMouseEventArgs mouseEvent){
		AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
		saveUserPrefs();
    	panOptions.Hide();
    	panOptions.Disable();
		
		// Analytics receive volumes as whole percentages, truncated: 0.5 becomes 50.
		int temp_musicvol = (int)(sC.mM.getMusicVolume() * 100);
		int temp_sfxvol = (int)(UDEA.GameKeys.Valuef("audioSFXvolume", "value") * 100);
		UnityAnalytics.CustomEvent("AudioUser", new Dictionary<string, object> {
			{"music",temp_musicvol},
			{"sfx",temp_sfxvol}
		});	
	}
  /// <summary>
  /// Ignored while a zoom is animating. The original endpoints are restored each time because
  /// helpZoomOut reverses them; teleScena keeps the destination the teleport button will load.
  /// </summary>
  public void helpZoomIn(string scn){
    if(helpinzoom){
      return;
    }
    AudioSourceExtensions.slPlay(appearSound);
    helpOps = true;
    helpinzoom = true;
    helpZoomed = false;
    helpBtn.Disable();
    teleButton.Disable();
    teleScena = scn;	
	helpScaleTween.StartValue = oHelpZoomStart;
	helpScaleTween.EndValue = oHelpZoomEnd;
	teleMuovi.StartValue = oTelemuoviStart;
	teleMuovi.EndValue = oTelemuoviEnd;
    zoomPicSwitch();
	helpScaleTween.Play();
	teleMuovi.Play();
  }
  /// <summary>
  /// Runs the scale tween backwards and negates teleMuovi's end offset, clearing the destination
  /// and hiding the description at once.
  /// </summary>
  public void helpZoomOut(){
    if(helpinzoom){
      return;
    }
    AudioSourceExtensions.slPlay(disappearSound);
    helpinzoom = true;
    helpZoomed = true;
    helpBtn.Disable();
    teleScena = string.Empty;
	helpScaleTween.StartValue = oHelpZoomEnd;
	helpScaleTween.EndValue = oHelpZoomStart;
	teleMuovi.StartValue = oTelemuoviStart;
	teleMuovi.EndValue = oTelemuoviEnd * -1;
	teleDescr.Opacity = 0;
	helpScaleTween.Play();
	teleMuovi.Play();
  }
  /// <summary>
  /// An empty destination clears the teleport button's picture and text; otherwise the button shows
  /// the scene's sprite, named like the scene, with its caption.
  /// </summary>
  private void zoomPicSwitch(){
	if(teleScena == string.Empty){
      teleButton.BackgroundSprite = string.Empty;
	  teleDescr.Text = string.Empty;
	  teleDescr.Opacity = 0;
	}else{
      teleButton.BackgroundSprite = teleScena;
	  teleDescr.Text = babel.trd("l002039");
	  teleDescr.Opacity = 0;
	  teleDescr.RelativePosition = new Vector3(14, -10, 0);
      teleDescr.Anchor = dfAnchorStyle.CenterHorizontal;
    }
  }
  /// <summary>
  /// Flips helpZoomed at the end of each zoom, re-enables both buttons, and shows the caption only
  /// when zoomed in.
  /// </summary>
  public void OnHelpZommScaleCompleted(){
    helpinzoom = false;
    helpBtn.Enable();
    teleButton.Enable();
    helpZoomed = !helpZoomed;
    if(!helpZoomed){
      zoomPicSwitch();
	  teleDescr.Opacity = 0;
    }else{
	  teleDescr.Opacity = 1;
    }
  }
  public void OnTeleBtnCLicked(dfControl control, dfMouseEventArgs mouseEvent){
    // Works only while fully zoomed in, not animating, and with no scene change pending.
    if(helpinzoom || !helpZoomed || backblock){
      return;
    }
    backblock = true;
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
    if (teleScena != string.Empty){
      scenaTeleport(teleScena);
    }
  }
  /// <summary>
  /// Ignored while input is blocked or a zoom animates, and does nothing more while zoomed in.
  /// Normal scenes show a HelpManager hint whose message depends on whether the player is in the
  /// hint's location.
  /// </summary>
  public void OnHelpButton(dfControl control, dfMouseEventArgs mouseEvent){
		if(sC.noInput){
			return;
		}
    if(helpinzoom){
      return;
    }
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
    if(helpZoomed){
      return;
    }
    if (UDEA.GameKeys.isStringEmpty(level, "ho")){
      Hint ht = HelpManager.GetHint(false);
      if (ht == null){
        return;
      }
      if (ht.location == Application.loadedLevelName || ht.location == string.Empty){
        if (ht.onLocationMessage != string.Empty){
          ttx.showText(ht.onLocationMessage, "invback_faded");
        }
      }else{
        if (ht.onWrongLocationMessage != string.Empty){
          ttx.showText(ht.onWrongLocationMessage, "invback_faded");
        }else{
          ttx.showText("** Altra location **", "invback_faded");
        }
      }
    }else{
      List<hhelp> allhhelps = new List<hhelp>();
      ente[] fromTo = new ente[2];
      
      // "hlp" lists entries such as "a>b,c": a pair counts when both a and b have value 1, and a
      // single id counts when its own value is 1. Every ennepiesse ente with value 1 is added as
      // well, and one candidate is picked at random.
      string[] helpchunks = UDEA.GameKeys.Value(level, "hlp").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (string s in helpchunks) {
        string[] ids = s.Split(new char[] { '>', ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (ids.Length == 2) {
          if (UDEA.GameKeys.Valuei(ids[0], "value") == 1 && UDEA.GameKeys.Valuei(ids[1], "value") == 1) {
            foreach (ente e in sC.enti) {
              if (e.id == ids[0]) {
                fromTo[0] = e;
                break;
              }
            }
            foreach (ente e in sC.enti) {
              if (e.id == ids[1]) {
                fromTo[1] = e;
                break;
              }
            }
            allhhelps.Add(hhelp.Create(fromTo[0], fromTo[1]));
          }
        }else if (ids.Length == 1) {//solo ente
			if (UDEA.GameKeys.Valuei(ids[0], "value") == 1) {
				foreach (ente e in sC.enti) {
					if (e.id == ids[0]) {
						fromTo[0] = e;
						break;
					}
				}
				allhhelps.Add(hhelp.Create(fromTo[0], null));
			}
        }
      }
      foreach (ente e in sC.enti) {
        if (e.tipo == dt.tp.ennepiesse && UDEA.GameKeys.Valuei(e.id, "value") == 1) {
          allhhelps.Add(hhelp.Create(e, null));
        }
      }
      int pick = UnityEngine.Random.Range(0, allhhelps.Count);
      if (allhhelps.Count > 0){
        helpCooldownStart();
        if (allhhelps[pick].To != null) {
          ente.standOutFromTo(allhhelps[pick].From, allhhelps[pick].To);
        }else {
          allhhelps[pick].From.standOut();
        }
      }else{
        // With no candidates the questionmark entes with value 1 are tried; if there are none
        // either, the back button flashes to point the way out. The cooldown starts only when a
        // hint was actually shown.
        allhhelps.Clear();
        foreach (ente e in sC.enti) {//se non ci sono oggetti in scena prendi i punti interrogativi
          if (e.tipo == dt.tp.questionmark && UDEA.GameKeys.Valuei(e.id, "value") == 1) {
            allhhelps.Add(hhelp.Create(e, null));
          }
        }
        pick = UnityEngine.Random.Range(0, allhhelps.Count);
        if (allhhelps.Count > 0){
          helpCooldownStart();
          if (allhhelps[pick].To != null) {
            ente.standOutFromTo(allhhelps[pick].From, allhhelps[pick].To);
          }else {
            allhhelps[pick].From.standOut();
          }
        }else{
		  backButtonShowHelp();
        }
      }
      allhhelps = null;
      fromTo = null;
      helpchunks = null;      
      int param = 1;
      UnityAnalytics.CustomEvent("HelpHOAsk", new Dictionary<string, object> {
        {"par", param}
      });
    }
	if (sC.tutoOpen) {
		if (tempTutorData.datatype == helpDocetCode) {
			hideTutoBox ();
		}
	}
  }
  /// <summary>
  /// A cooldown of zero or less means help has no cooldown. Otherwise the button stays disabled
  /// while the tween runs, and completion is scheduled 0.2 seconds after the tween's length.
  /// </summary>
  public void helpCooldownStart(){
    cmlData diffskill = UDEA.GameKeys.GetFirstNodeOfType("difficulty");
    float cooldown = diffskill.Float("helpcooldown_" + diffskill.String("value"));
    if(cooldown <= 0){
      return;
    }
    helpBtn.Disable();
	helpCooldown.Stop();
	helpCooldown.Reset();
	helpCooldown.Length = cooldown;
    Invoke("helpCooldownComplete", cooldown + 0.2f);
    helpCooldown.Play();
  }
  public void helpCooldownComplete(){
    sparkhelp.Play();
    AudioSourceExtensions.slPlay(helpCoolComplete);
	helpCooldown.Stop();
	helpCooldown.Reset();
    int param = 1;
    UnityAnalytics.CustomEvent("HelpAsk", new Dictionary<string, object> {
      {"par", param}
    });
    CancelInvoke("helpWaitsNoInputFalse");
    // If input is still blocked when the cooldown ends, the button is re-enabled by polling every
    // 0.25 seconds until sC.noInput clears.
    if (sC.noInput){
      InvokeRepeating("helpWaitsNoInputFalse", 0.25f, 0.25f);
    }else{
      helpBtn.Enable();
    }
    CancelInvoke("helpCooldownComplete");
  }
  private void helpWaitsNoInputFalse(){
    if (sC.noInput){
      return;
    }
    CancelInvoke("helpWaitsNoInputFalse");
    helpBtn.Enable();
  }
  /// <summary>
  /// Calls exactly one subscriber of showEnte, chosen at random, passing true as the source.
  /// </summary>
  public void randomPersistent(){
    if(showEnte == null){
      return;
    }
    Delegate[] allevnts = showEnte.GetInvocationList();
    if(allevnts.Length > 0){
      int randval = UnityEngine.Random.Range(0, allevnts.Length);
	  int cnt = 0;
      foreach(GuiControllerEventHandler e in allevnts){
        if(cnt == randval){
          e(true, null);
          break;
        }
		cnt++;
      }
    }
  }
  public void OnPanelMenu(dfControl control, dfMouseEventArgs mouseEvent){
    guiOps = true;  
  }
  public void OnMenuButton(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
    // Opening the menu sets "noinput" to 1, which reaches OnKeyEventHappened and locks the
    // interface through utilizationSet(false); OnResumeButton sets it back to 0.
    if(!menuOpen){
	  menuPanel.gameObject.SetActive (true);
      menuOpen = true;
      menuPanel.BringToFront();
      sC.gameRunning = true;
      menuIn.StartValue = 0;
      menuIn.EndValue = 0.9f;
      menuIn.Play();
      UDEA.GameKeys.Seti("noinput", 1, "value");
    }
  }
  public void OnMainMenuBtn(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    // With level set to "loadmain", the 0.5-second fade to black ends in OnEndFade loading that
    // scene.
    PlayerPrefs.SetInt("qck", 0);//setta prefs per esecuzione da menu
    saveData();
    level = "loadmain";
    black.Length = 0.5f;
    black.StartValue = 0;
    black.EndValue = 1;
    ttx.goAway();
    if(AbbandonaScena != null){
		AbbandonaScena(null, null);
	}
	otherSlotDezoom(null);
	bigBlack.BringToFront();
	black.Play();
  }
  public void OnExitButton(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    saveData();
    UnityEngine.Application.Quit();
  }
  public void OnExitButtonNoSave(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    UnityEngine.Application.Quit();
  }
  public void OnSaveButton(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    resumeBtn.Disable();
	saveBtn.Focus();
	saveData();
    saveBtn.Unfocus();
    resumeBtn.Enable();
  }
  public void OnResumeButton(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
    guiOps = true;
    if(menuOpen){
      menuOpen = false;
      sC.gameRunning = false;
      menuIn.StartValue = 0.9f;
      menuIn.EndValue = 0;
      menuIn.Play();
      UDEA.GameKeys.Seti("noinput", 0, "value");
    }
  }
  
  public void onMenuCompleted(){
    if(!menuOpen){
      menuPanel.Opacity = 0;
	  menuPanel.gameObject.SetActive(false);
    }
  }
  public void backButtonShowHelp() {
	  playHelpSound();
	  StartCoroutine("doBackBtnShowHelp");
  }
  /// <summary>
  /// Flashes both back buttons between 0.05 and 1 opacity; the direction flips each time idx leaves
  /// 0 to 1, and after 8 flips, about 2.7 seconds at 3 units per second, opacity returns to 0.05.
  /// </summary>
  private System.Collections.IEnumerator doBackBtnShowHelp() {
	 float min = 0.05f, max = 1;
	 float idx = 0, cnt = 0, segno = 1;
	  while(cnt < 8){
		alphaBackButton(Mathf.Lerp(min, max, idx));
	    idx += Time.deltaTime * 3 * segno;
		if (idx < 0 || idx > 1) {
			segno *= -1;
			cnt++;
		}
		yield return null;
	};
	 alphaBackButton(min);
	 StopCoroutine("doBackBtnShowHelp");
  }
	public void alphaBackButton(float val) {
		backBtn.Opacity = val;
		backBtnHO.Opacity = val;
	}
    /// <summary>
    /// Only backBtn is switched on or off; both back buttons are reset to 0.05 opacity, which the
    /// flash coroutine later raises.
    /// </summary>
    public void setBackButton(bool sts){
		backBtn.enabled = sts;
		backBtn.IsVisible = sts;
		backBtn.IsInteractive = sts;
		alphaBackButton(0.05f);
	}
  public void OnBackBtnClicked(dfControl control, dfMouseEventArgs mouseEvent){
    if (backblock){
      return;
    }
    backblock = true;
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    AudioSourceExtensions.slStop(clockSound);
    guiOps = true;
    // The exit is "destd" by day and "destn" by night, stored in "tunneldest"; scenes whose "3dg"
    // is 1 go through the tunnel scene, the rest through "vuota" with the same destination in
    // "vuotadest".
    if (Application.loadedLevelName != UDEA.GameKeys.Value("noback", "value")){
      if (UDEA.GameKeys.Valuei("daystate", "value") == 1){
        UDEA.GameKeys.Set("tunneldest", UDEA.GameKeys.Value(Application.loadedLevelName, "destd"), "value");
        if (UDEA.GameKeys.Valuei(Application.loadedLevelName, "3dg") == 1){
          load("tunnel");
        }else{
          UDEA.GameKeys.Set("vuotadest", UDEA.GameKeys.Value(Application.loadedLevelName, "destd"), "value");
          load("vuota");
        }
      }else{
        UDEA.GameKeys.Set("tunneldest", UDEA.GameKeys.Value(Application.loadedLevelName, "destn"), "value");
        if (UDEA.GameKeys.Valuei(Application.loadedLevelName, "3dg") == 1){
          load("tunnel");
        }else{
          UDEA.GameKeys.Set("vuotadest", UDEA.GameKeys.Value(Application.loadedLevelName, "destn"), "value");
          load("vuota");
        }
      }
    }
  }
  public void OnClockBtnClicked(dfControl control, dfMouseEventArgs mouseEvent){
    if(backblock){
      return;
    }
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
		if(sC.tutoOpen) {
			if(tempTutorData.datatype == clockDocetCode) {
				hideTutoBox();
			}
		}
    guiOps = true;
    // Without the lantern the clock only shows a message and opens the find-lantern task. With it,
    // the day state and lantern icon flip and the scene's "clock" value is loaded through "vuota".
    if(UDEA.GameKeys.Valuei("lanterna_accesa", "value") == 0) {
      ttx.showText(babel.trd("l000034"), "invback_faded");
      if(UDEA.GameKeys.Valuei("task_trovalanterna", "value") == 0) {
        UDEA.GameKeys.Seti("task_trovalanterna", 1, "value");
      }
      return;
    }
    AudioSourceExtensions.slPlay(clockSound);
    if (!UDEA.GameKeys.isStringEmpty(level, "clock")){
      backblock = true;
      if (statu){
        if (statu.SpriteName == "day"){
          statu.SpriteName = "night";
          UDEA.GameKeys.Seti("daystate", 0, "value");
          UDEA.GameKeys.Set("lanterna_accesa", "icona_lanterna_accesa", "icon");
        }else{
          statu.SpriteName = "day";
          UDEA.GameKeys.Seti("daystate", 1, "value");
          UDEA.GameKeys.Set("lanterna_accesa", "icona_lanterna_spenta", "icon");
        }
      }
      UDEA.GameKeys.Set("vuotadest", UDEA.GameKeys.Value(level, "clock"), "value");
      load("vuota");
    }
  }
  /// <summary>
  /// Returns the day state recorded at the scene's last visit, or -1 if it was never visited.
  /// </summary>
  public int scenaDayInfo(string scn){
    cmlData temp = UDEA.GameKeys.GetFirstNodeOfType(scn);
    if (temp.Int("visitata") == 1){
      return temp.Int("isinday");
    }else{
      return -1;
    }
  }
  /// <summary>
  /// Sets daystate to the value recorded when the scene was last visited so it reappears as it was
  /// left, and zooms help out before the fade.
  /// </summary>
  public void scenaTeleport(string scn){
    cmlData temp = UDEA.GameKeys.GetFirstNodeOfType(scn);
    UDEA.GameKeys.Seti("daystate", temp.Int("isinday"), "value");
    UDEA.GameKeys.Set("vuotadest", scn, "value");
    if(helpZoomed){
      helpZoomOut();
    }
    load("vuota");
  }
  public void OnCmbClick(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
    if (!invOpen){
      invGo();
    }
    cmbGo();
  }
  public void OpenCombiner() {
	  if(!cmbOpen){
		  cmbGo();
	  }	
  }
  public void OnCmbActClick(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
    CMB.doCombineAll();
  }
  /// <summary>
  /// Toggles the combiner, returns any item in the slots to the inventory, and hides back until
  /// OnCmbInComplete swaps the tween ends and applies the back rule.
  /// </summary>
  void cmbGo(){
    AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
    cmbOpen = !cmbOpen;
    cmbbtn.enabled = false;
    setBackButton(false);
    for(int i = 0; i < combSlots.Length; i++){
      combSlots[i].backMe();
    }
    cmbIn.Play();
  }
  public void OnCmbInComplete(){
    tempPos2 = cmbIn.StartValue;
    cmbIn.StartValue = cmbIn.EndValue;
    cmbIn.EndValue = tempPos2;
    cmbbtn.enabled = true;
    if (HONoBackCheck() || level == UDEA.GameKeys.Value("noback", "value") || (UDEA.GameKeys.Valuei("daystate", "value") == 1 && UDEA.GameKeys.isStringEmpty(level, "destd")) || (UDEA.GameKeys.Valuei("daystate", "value") == 0 && UDEA.GameKeys.isStringEmpty(level, "destn"))) {
      setBackButton(false);
    }else
      setBackButton(true);
  }
  /// <summary>
  /// The scene zooms in at 0.5 per second towards focus; once the scale reaches 85% of maxscale a
  /// 1.5-second fade to black starts, only once, and loads level when it ends.
  /// </summary>
  public void finalLoad(string val, Vector3 focus){
    tempSC = sC.screenController;
    tempSC.inputPos = focus;
    level = val;
    StartCoroutine("zoomScenaFinal");
  }
  System.Collections.IEnumerator zoomScenaFinal(){
    tempSC.oldInputPos = tempSC.scenaBase.position;
    bool lanciato = false;
    while (tempSC.currentSceneScale < tempSC.maxscale){
      tempSC.currentSceneScale += 0.5F * Time.deltaTime;
      tempSC.currentSceneScale = Mathf.Clamp(tempSC.currentSceneScale, tempSC.scenaScale, tempSC.maxscale);
      if (tempSC.scenaBase != null){
        tempSC.scenaBase.localScale = tempSC.currentSceneScale * Vector3.one;
      }
      tempSC.spostScena(tempSC.oldInputPos - (tempSC.inputPos * (tempSC.currentSceneScale - tempSC.scenaScale)));
      if(!lanciato && tempSC.currentSceneScale / tempSC.maxscale >= 0.85f){
        lanciato = true;
        black.Length = 1.5f;
        black.StartValue = 0;
        black.EndValue = 1;
        ttx.goAway();
        if(AbbandonaScena != null){
          AbbandonaScena(null, null);
        }
        otherSlotDezoom(null);
        bigBlack.BringToFront();
        black.Play();
      }
      yield return new WaitForEndOfFrame();
    }
    StopCoroutine("zoomScenaFinal");
  }
  /// <summary>
  /// Blocks input and marks a load as pending. With a screen controller the scene also zooms in and
  /// the fade takes 1 second instead of 0.25.
  /// </summary>
  public void load(string val, sC scrCtrl = null){
	sC.noInput = true;
	scenaInLoad = true;

    if (scrCtrl != null){
      tempSC = scrCtrl;
      black.Length = 1f;
      StartCoroutine("zoomScena");
    }else{
      black.Length = 0.25f;
    }
    level = val;
    black.StartValue = 0;
    black.EndValue = 1;
    ttx.goAway();
    bool fadoutfinale = false;
    // Any soldi ente with value 1 plays its exit first, so the fade is delayed by 1 second instead
    // of 0.1; OnKeyEventHappened can push this delay further.
    foreach(ente tempEnte in sC.enti){
      if(tempEnte.tipo == dt.tp.soldi && UDEA.GameKeys.Valuei(tempEnte.id, "value") == 1){
        fadoutfinale = true;
        tempEnte.fakePopOut();
      }
    }
	if(fadoutfinale) {
		caricamentoRitardato = true;
		CancelInvoke ("execLoad");
		Invoke("execLoad", 1.0f);
	}else{
		CancelInvoke ("execLoad");
		Invoke("execLoad", 0.1f);
	}
  }
	/// <summary>
	/// Notifies AbbandonaScena subscribers, zooms out any slot, plays the step sound, and starts
	/// the fade whose completion loads the scene.
	/// </summary>
	private void execLoad () {
		caricamentoRitardato = false;
		CancelInvoke ("execLoad");
		if(AbbandonaScena != null){
			AbbandonaScena(null, null);
		}
		otherSlotDezoom(null);
		if(sStep && !sStep.isPlaying) {
			AudioSourceExtensions.slPlay(sStep);
		}
		bigBlack.BringToFront();
		black.Play();
		Resources.UnloadUnusedAssets();
	}
  /// <summary>
  /// Zooms in from the point of the last gesture at 2 per second; spostScena offsets the base so
  /// that point stays under the finger while the scale grows.
  /// </summary>
  System.Collections.IEnumerator zoomScena(){
    tempSC.oldInputPos = tempSC.scenaBase.position;
    tempSC.inputPos = tempSC.scrToWptn(tempSC.lastGesture.StartPosition);
    while (tempSC.currentSceneScale < tempSC.maxscale){
      tempSC.currentSceneScale += 2F * Time.deltaTime;
      tempSC.currentSceneScale = Mathf.Clamp(tempSC.currentSceneScale, tempSC.scenaScale, tempSC.maxscale);
      tempSC.scenaBase.localScale = tempSC.currentSceneScale * Vector3.one;
      tempSC.spostScena(tempSC.oldInputPos - (tempSC.inputPos * (tempSC.currentSceneScale - tempSC.scenaScale)));
      yield return new WaitForEndOfFrame();
    }
  }
  /// <summary>
  /// Runs after every black fade, fade-ins too; a load happens only when level differs from the
  /// loaded scene, after soldi entes are closed, the occluder unparented, layers reset and limbo
  /// items moved to the inventory.
  /// </summary>
  public void OnEndFade(){
    StopCoroutine("zoomScena");
    StopCoroutine("zoomScenaFinal");
    if (level != Application.loadedLevelName){
	  sC.occluder.transform.parent = null;
      foreach(ente tempEnte in sC.enti){
        if(tempEnte.tipo == dt.tp.soldi && UDEA.GameKeys.Valuei(tempEnte.id, "value") == 1){
          tempEnte.quickCloseDown();
        }
      }
	  sC.occluder.renderer.sortingOrder = -1;
	  //tutti i layer vengono riportati allo 0 dal nuovo outof
	  sC.actLayer = 0;
	  glowRewardScript.Clear();
      checkLimbo();
      System.GC.Collect();
      Application.LoadLevel(level);
    }
    if (sStep && sStep.isPlaying) {
      AudioSourceExtensions.slStop(sStep);
    }
  }

  /// <summary>
  /// Adds one to the entry's count and sends a particle from the tap to the matching label;
  /// partBack takes the same destination, counts and label.
  /// </summary>
  public void hitemtake(ente ente, Vector2 scrPos){
    string dest = UDEA.GameKeys.Value(ente.id, "dest");
    UDEA.GameKeys.Add(dest, 1, "value");
    int vmax =  UDEA.GameKeys.Valuei(dest, "max");
    int vatt = UDEA.GameKeys.Valuei(dest, "value");
    for(int i = 0; i < hKeys.Length; i++){
      if(hKeys[i] == dest){
        Vector3 hctrlPos = hList[i].GetManager().RenderCamera.ScreenToWorldPoint(scrPos);
        Vector3 trgtPos = hList[i].transform.position;
        pTravel.travel(hctrlPos, trgtPos, this, dest, vatt, vmax, hList[i]);
        break;
      }
    }
  }
  /// <summary>
  /// Rewrites the label; when the count reaches its maximum the label dims and hcount drops, and at
  /// 0 the inventory bar returns, "&lt;ho value&gt;_completed" is set to "1" and back is hidden.
  /// </summary>
  public void partBack(string dest, int vatt, int vmax, dfLabel lab){
    lab.Text = babel.trd(UDEA.GameKeys.Value(dest, "name"));
    if (vmax > 1){
      if (bell){
        AudioSourceExtensions.slPlay(bell, 0.85f, 0.85f);
      }
      lab.Text += " " + vatt.ToString() + "/" + vmax.ToString();
    }
    if (vatt == vmax){
      lab.Opacity = 0.25f;
      if (bell){
        AudioSourceExtensions.slPlay(bell);
      }
      hcount--;
    }
    if (hcount == 0){
      hPanel.gameObject.SetActive(false);
      panCentro.gameObject.SetActive(true);
      UDEA.GameKeys.Set(UDEA.GameKeys.Value(level, "ho") + "_completed", "1", "value");
	  setBackButton(false);
    }
  }
  /// <summary>
  /// The destination is the ente's "dest" value, unless direct is given as from combDone. The
  /// complete clock goes to the clock button instead of a slot, with clockTaken attached for that
  /// one tween.
  /// </summary>
  public void itemTake(ente ente, Vector2 scrPos, Vector3 scnPos, string direct = ""){
	otherSlotDezoom(null);
    string dest;
	int ordZ = 999;
	if (direct == string.Empty) {
		dest = UDEA.GameKeys.Value(ente.id, "dest");
	}else {
		dest = direct;
	}
    if (dest == "orologio_completo"){
      clockBtnIn.TweenCompleted += clockTaken;
      takeClock();
      return;
    }
    // Items listed in "horewards" show the back button when taken; the four ids in teschiHOspecial
    // do so only when the other three are already held.
    List<string> rw = UDEA.GameKeys.Value("horewards", "value").Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
    if (rw.Contains(dest)) {
      if(teschiHOspecial.Contains(dest)) {
        bool allinoneshot = true;
        foreach(string crn in teschiHOspecial){
          if(crn != dest) {
            if(UDEA.GameKeys.Valuei(crn, "value") == 0) {
                allinoneshot = false;
              }
          }
        }
        if (allinoneshot) {
          setBackButton(true);
        }
      }else {
        setBackButton(true);
      }
    }
    rw.Clear();
    rw = null;
    
    if (dest == "monetagame"){
      UDEA.GameKeys.Add("monetecollected", 1, "value");
      slotRemove("monetagame");
    }
    // The new item's "zord" is the current inventory count, which then grows: with inventory 5 the
    // item gets 5 and inventory becomes 6. The lantern is pinned first with ZOrder 0, other new
    // slots go last with 999.
    int prevZ = UDEA.GameKeys.Valuei(dest, "zord");
    if (!invOpen){
      invGo();
    }
    UDEA.GameKeys.Seti(dest, 1, "value");
    UDEA.GameKeys.Seti(dest, 0, "limbo");
    UDEA.GameKeys.Seti(dest, UDEA.GameKeys.Valuei("inventory", "value"), "zord");
    UDEA.GameKeys.Add("inventory", 1, "value");
    tempSlot = Instantiate(slotBase) as Transform;
    tempSlot.parent = invBase;
    tempSlotD = tempSlot.GetComponent<slot>();
    tempSlotD.id = dest;
	if(dest == "lanterna_accesa"){
		lanterna = tempSlotD;
		ordZ = 0;
	}
	tempSlotD.GetComponent<dfPanel>().ZOrder = ordZ;
    tempSlotD.canStart(scrPos, scnPos);
  }
  void takeClock(){
    UDEA.GameKeys.Add("orologio_completo", 1, "value");
    clockBtn.IsVisible = true;
    clockBtnIn.Play();
    clockBtnInSize.Play();
  }
  public void clockTaken(){
    if (bell && !bell.isPlaying){
      AudioSourceExtensions.slPlay(bell);
    }
    clockBtnIn.TweenCompleted -= clockTaken;
    clockBtn.Disable();
  }
	public void OpenInventory () {
		if(!invOpen) {
			invGo ();
		}
	}
	public void CloseInventory () {
		if(invOpen) {
			invGo ();
		}
	}
  public void OnInvClick(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
    if (cmbOpen){
      cmbGo();
    }
    invGo();
  }
  public void invScrollSts(bool sts){
    scrlSx.enabled = sts;
    scrlDx.enabled = sts;
  }
  public void OnInvScrSxClick(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
	StartCoroutine("doScrollInv", invScrl.ScrollPosition - new Vector2(63, 0) );
  }
  public void OnInvScrDxClick(dfControl control, dfMouseEventArgs mouseEvent){
    AudioSourceExtensions.slPlay(buttonSound, 0.9f, 1.1f);
    guiOps = true;
	StartCoroutine("doScrollInv", invScrl.ScrollPosition + new Vector2(63, 0) );
  }
  public void invScrollToPos(int val){
	guiOps = true;
    // Centers slot val in the bar, with each slot 63 wide: a bar 630 wide holds 10, so val 8
    // scrolls to (8 - 5) × 63 = 189.
    int v = ( val - ((int)invScrl.Size.x / 63 / 2) ) * 63;
	StartCoroutine("doScrollInv", new Vector2( v, 0 ) );
  }
  /// <summary>
  /// Slides to the target over about 0.2 seconds, keeping guiOps true every frame, then snaps
  /// exactly to it.
  /// </summary>
  private System.Collections.IEnumerator doScrollInv(Vector2 val){
	otherSlotDezoom(null);
    float apos = invScrl.ScrollPosition.x;
	for(float i = 0; i <= 1; i += Time.deltaTime * 5){
		invScrl.ScrollPosition = new Vector2(Mathf.Lerp(apos, val.x, i), 0);
		guiOps = true;
		yield return new WaitForEndOfFrame();
	}
	invScrl.ScrollPosition = new Vector2(val.x, 0);
	guiOps = false;
	StopCoroutine("doScrollInv");
  }
  /// <summary>
  /// Toggles the inventory, zooms out a zoomed slot, and hides back until OnInvInComplete swaps the
  /// tween ends.
  /// </summary>
  void invGo(){
    AudioSourceExtensions.slPlay(invSound, 0.9f, 1.1f);
    invOpen = !invOpen;
    invbtn.enabled = false;
    setBackButton(false);
    if (zoomedSlot != null && zoomedSlot.zoomed){
      zoomedSlot.startZoomOp();
    }
    invIn.Play();
  }
  public void OnInvInComplete(){
    tempPos = invIn.StartValue;
    invIn.StartValue = invIn.EndValue;
    invIn.EndValue = tempPos;
    invbtn.enabled = true;
    if (HONoBackCheck() || level == UDEA.GameKeys.Value("noback", "value") || (UDEA.GameKeys.Valuei("daystate", "value") == 1 && UDEA.GameKeys.isStringEmpty(level, "destd")) || (UDEA.GameKeys.Valuei("daystate", "value") == 0 && UDEA.GameKeys.isStringEmpty(level, "destn"))) {
      setBackButton(false);
    }else
      setBackButton(true);
  }
  /// <summary>
  /// Builds a slot at rest: norm uses the saved "zord"; otherwise, as for limbo items, ZOrder is
  /// 100 and the inventory count grows by one.
  /// </summary>
  public void inventoryCreate(cmlData item, bool norm = true){
    tempSlot = Instantiate(slotBase) as Transform;
    tempSlot.parent = invBase;
    tempSlotD = tempSlot.GetComponent<slot>();
    tempSlotD.id = item.data_type;
    if (norm){
      tempSlot.GetComponent<dfPanel>().ZOrder = item.Int("zord");
    }else{
      tempSlot.GetComponent<dfPanel>().ZOrder = 100;
    }
    tempSlotD.coldStart();
    if (!norm) UDEA.GameKeys.Add("inventory", 1, "value");
  }
  public void slotRemove(string val){
	otherSlotDezoom(null);
    slot[] allslots = invScrl.GetComponentsInChildren<slot>();
    foreach(slot tslot in allslots){
      if(tslot.id == val){
        tslot.taken();
        break;
      }
    }
  }
  /// <summary>
  /// Remembers slt as the zoomed slot, after zooming out the previous one unless it has the same
  /// id; passing null zooms out whatever is zoomed and forgets it.
  /// </summary>
  public void otherSlotDezoom(slot slt){
    if(slt != null){
      if(zoomedSlot != null && zoomedSlot.zoomed && zoomedSlot.id != slt.id) {
        zoomedSlot.startZoomOp();
      }
    }else{
      if (zoomedSlot != null && zoomedSlot.zoomed){
        zoomedSlot.startZoomOp();
      }
    }
    zoomedSlot = slt;
  }
  public void playAppear () { 
    AudioSourceExtensions.slPlay(appearSound);
  }
  public void playDisappear (){
    AudioSourceExtensions.slPlay(disappearSound);
  }
  public void playHelpSound(){
    AudioSourceExtensions.slPlay(helpCoolSound);
  }
private void savemeSetup() {
	saveme.SetKey(saveopts.chiave);
	saveme.SetFileExtension(saveopts.myex);		
			setDataPath();
}
	/// <summary>
	/// On Windows, major version 5 or lower uses CommonApplicationData and later versions
	/// ApplicationData; Windows and macOS create the folder if needed. Android uses the parent
	/// folder of persistentDataPath, without a trailing slash, and iOS uses persistentDataPath
	/// itself.
	/// </summary>
	private void setDataPath() {
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			string appDataPath = string.Empty;
			int osVer = Environment.OSVersion.Version.Major;
			if (osVer <= 5) {
				appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			}else {
				appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			}
		string dataPath = appDataPath;
			dataPath += "/" + saveopts.companyFolderName + "/" + saveopts.saveFolderName;

			if (!Directory.Exists(dataPath)) {
				Directory.CreateDirectory(dataPath);
			}
			saveme.SetPath(dataPath + "/");	
		}else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor){
			string dataPath = string.Empty;
			dataPath = Application.persistentDataPath + "/" + saveopts.companyFolderName + "/" + saveopts.saveFolderName;

			if (!Directory.Exists(dataPath)) {
				Directory.CreateDirectory(dataPath);
			}
			saveme.SetPath(dataPath + "/");	
		}		
		//android
		if (Application.platform == RuntimePlatform.Android) {
			string dataPath = Application.persistentDataPath;
			dataPath = dataPath.Substring(0, dataPath.LastIndexOf('/'));
			saveme.SetPath(dataPath);
		}
		//ios
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			saveme.SetPath(Application.persistentDataPath);
		}
	}
	public void salvaDati() {
		saveData();
	}
	/// <summary>
	/// Closes soldi entes and moves limbo items into the inventory before saving, so neither is
	/// left unfinished on reload. "startscena" records where a reload begins: the destination while
	/// in tunnel or vuota, nothing in loader scenes.
	/// </summary>
	private void saveData() {
		//guarda se ci sono ente rimasti "soldi"
		foreach(ente tempEnte in sC.enti) { 		
			if(tempEnte.tipo == dt.tp.soldi && UDEA.GameKeys.Valuei(tempEnte.id, "value") == 1){ 
				tempEnte.quickCloseDown();
			}
		}
		checkLimbo();
		checkForMinigames();
		//http://docs.unity3d.com/ScriptReference/Application-loadedLevelName.html
		string chiave = string.Empty;
		if (Application.loadedLevelName == "coda") {
			chiave = string.Empty;
		}else if(Application.loadedLevelName == "loader") {
			chiave = string.Empty;
		}else if(Application.loadedLevelName == "preloader") {
			chiave = string.Empty;
		}else if(Application.loadedLevelName == "tunnel"){
			chiave = UDEA.GameKeys.Value("tunneldest", "value");
		}else if(Application.loadedLevelName == "vuota"){
			chiave = UDEA.GameKeys.Value("vuotadest", "value");
		}else{
			chiave = Application.loadedLevelName;
		}
		if(chiave != string.Empty){
			UDEA.GameKeys.Set("startscena", chiave, "value");
		}
		// Writes three files under persistentDataPath named after saveopts.user, holding the key
		// state, the action list and the combiner list.
		string path = System.IO.Path.Combine( Application.persistentDataPath, saveopts.user );
		UDEA.GameKeys.SaveFile (path + "_gamestate.txt", false);
		aK.Actions.SaveFile (path + "_actionlist.txt", true);
		CMB.Combiner.SaveFile (path + "_combinerlist.txt", true);
	}
	/// <summary>
	/// Reads the skip and penalty options from the difficulty node's "_3" keys and writes every
	/// preference to the saveme file; other boolConv values leave the options false.
	/// </summary>
	private void saveUserPrefs() {
		cmlData diffskill = UDEA.GameKeys.GetFirstNodeOfType("difficulty");
		//giochini
		bool _skipminigames = false;
		bool _penaltytap = false;
		int boolConv = diffskill.Int("skipminis_3");
		//{ -1, false } , { 0, true } 
		if(boolConv == -1)
			_skipminigames = false;
		else if(boolConv == 0)
			_skipminigames = true;
		boolConv = diffskill.Int("antitap_3");
		//{ 0, false } , { 1, true }
		if(boolConv == 1)
			_penaltytap = true;
		else if(boolConv == -1)
			_penaltytap = false;
		saveme.ClearAll();
		saveme.AddData(sC.mM.getMusicVolume(), "musicvolume");
		saveme.AddData(UDEA.GameKeys.Valuef("audioSFXvolume", "value"), "sfxvolume");
		saveme.AddData(UDEA.GameKeys.Valuei("playtutorial", "value"), "playtutorial");
		//difficulty
		saveme.AddData(diffskill.Int("value"), "difficulty");
		saveme.AddData(sC.sysLang, "language");
		//opzioni intro
		saveme.AddData(true, "options");
		saveme.AddData(true, "introvista");
		saveme.AddData(true, "isfullscreen");
		saveme.AddData(sC.doChangeCursor, "iscustomcursor");
		
		saveme.AddData(_skipminigames, "skipminigames");
		saveme.AddData(_penaltytap, "penaltytap");
		saveme.AddData(diffskill.Int("helpcooldown_3"), "helpcooldown");
		saveme.AddData(diffskill.Int("suggetempo_3"), "rndhintcooldown");
		saveme.AddData(diffskill.Int("mapaid_3") == 1, "mapaid");
		saveme.AddData(diffskill.Int("cmbaid_3") == 1, "cmbaid");
		saveme.SaveFile(saveopts.user + "_" + saveopts.userPrefs, saveopts.isSavemeEncrypted);
	}
	/// <summary>
	/// Any entry with "limbo" 1 is set to value 1, taken out of limbo, and given an inventory slot.
	/// </summary>
	private void checkLimbo() {
		tempCML = UDEA.GameKeys.DataWithField("limbo", "1", true);
		if(tempCML == null){
			return;
		}
		foreach (cmlData cont in tempCML) {
			UDEA.GameKeys.Set(cont.data_type, "1", "value");
			UDEA.GameKeys.Set(cont.data_type, "0", "limbo");
			inventoryCreate(cont, false);
		}
	}
	/// <summary>
	/// Lets an effettoSolvente in the scene save its picture, sets "partenza_grafica" when the
	/// stick was inserted but animus is unsolved, and resets the clock ente still on its stack if
	/// that minigame is unfinished.
	/// </summary>
	private void checkForMinigames() {
		effettoSolvente eS = null;
		eS = GameObject.FindObjectOfType<effettoSolvente>();
		if(eS != null) {
			eS.salvaPic();
		}
		//per il camino
		if (UDEA.GameKeys.Valuei("minigame_animus_completato", "value") == 0){
			if (UDEA.GameKeys.Valuei("bastonedapasseggio_inserito", "value") == 1){
				UDEA.GameKeys.Seti("partenza_grafica", 1, "value");
			}
		}
		//se l'ente orologiaio era in pila e non ha risolto resetta e blocca input
		foreach(ente ent in sC.enti) {
			if(ent.tipo == dt.tp.faim && ent.id == "minigame_orologio_pila") {
				if(UDEA.GameKeys.Valuei("minigame_orologiaio_completo", "value") == 0) {
					ent.resetPila();
					break;
				}
			}
		}
	}	
	//maschere congiurati
	private void setBraccioPlayerOff() {
		braccioPlayerDF.Opacity = 0;
		braccioPlayerDF.IsVisible = false;
		braccioPlayerDF.Disable();
		braccioPlayerDF.enabled = false;
		braccioPlayer.SetActive(false);
	}
	public void turnBraccioPlayerOn() {
		braccioPlayer.SetActive(true);
		braccioPlayerDF.enabled = true;
		braccioPlayerDF.Opacity = 0;
		braccioPlayerDF.Enable();
		braccioPlayerDF.IsVisible = true;
		braccioPlayerTween.StartValue = 0;
		braccioPlayerTween.EndValue = 1f;
		braccioPlayerTween.Play();
	}
	/// <summary>
	/// setMaskCongiuOn shows the mask at once, while the turn methods fade it;
	/// OnMaskCongiuTweenComplete tells the direction from EndValue and fully disables the mask
	/// after a fade-out.
	/// </summary>
	private void setMaskCongiuOff() {
		maskCongiuOn = false;
		maskCongiuDF.Opacity = 0;
		maskCongiuDF.IsVisible = false;
		maskCongiuDF.Disable();
		maskCongiuDF.enabled = false;
		maskCongiuObj.SetActive(false);
	}
	private void setMaskCongiuOn() {
		maskCongiuObj.SetActive(true);
		maskCongiuDF.enabled = true;
		maskCongiuDF.Enable();		
		maskCongiuDF.IsVisible = true;
		maskCongiuDF.Opacity = 1f;
		maskCongiuOn = true;
	}
	private void turnMaskCongiuOn() {
		maskCongiuObj.SetActive(true);
		maskCongiuDF.enabled = true;
		maskCongiuDF.Opacity = 0;
		maskCongiuDF.Enable();
		maskCongiuDF.IsVisible = true;
		maskCongiuTween.StartValue = 0;
		maskCongiuTween.EndValue = 1f;
		maskCongiuTween.Play();
	}
	private void turnMaskCongiuOff() {
		maskCongiuDF.Opacity = 1f;
		maskCongiuTween.StartValue = 1;
		maskCongiuTween.EndValue = 0;
		maskCongiuTween.Play();
		CancelInvoke ("turnMaskCongiuOff");
	}
	public void OnMaskCongiuTweenComplete() {
		if(maskCongiuTween.EndValue == 1) {
			maskCongiuOn = true;
		}else {
			setMaskCongiuOff();
		}
	}
	/// <summary>
	/// Centers the crack on the touch point, pans its sound by horizontal position (viewport x 0.25
	/// gives -0.5, the right edge 1), rotates it at random, and blocks input through "noinput"
	/// until OnCrackFadeEnd after durata seconds.
	/// </summary>
	public void crackScreen (Vector2 position, float durata) {
		Vector3 spawnpoint = crackSprite.GetManager().WorldPointToGUI(sC.cameraMain.ScreenToWorldPoint(position));
		Vector2 viewportPos = sC.cameraMain.ScreenToViewportPoint(position);
		float crackpan = (viewportPos.x - 0.5f) * 2f;
		spawnpoint.x -= crackSprite.Width * 0.5f * crackSprite.transform.localScale.x;
		spawnpoint.y -= crackSprite.Height * 0.5f * crackSprite.transform.localScale.y;		
		crackSprite.RelativePosition = spawnpoint;
		crackSound.pan = crackpan;
		AudioSourceExtensions.slPlay(crackSound);
		crackSprite.Enable();
		crackSprite.Show();
		crackSprite.transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f));
		crackSprite.Opacity = 1;
		crackFade.StartValue = 1;
		crackFade.EndValue = 0;
		crackFade.Length = durata;
		UDEA.GameKeys.Seti("noinput", 1, "value");
		Invoke("OnCrackFadeEnd", durata);
		crackFade.Play();
	}
	private void OnCrackFadeEnd() {
		UDEA.GameKeys.Seti("noinput", 0, "value");	
		crackSprite.Hide();
		crackSprite.Disable();
		CancelInvoke("OnCrackFadeEnd");
	}
}
