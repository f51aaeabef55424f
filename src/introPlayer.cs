using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class introPlayer : MonoBehaviour {
	public int numeroElementi;
	public AudioSource rumorePagine;
	public AudioSource letturaLettera;
	public GameObject objStndAlone;
	public GameObject objHandheld;
	public GameObject objPaginaLettura;
	public GameObject objLetteraChiusa;
	public GameObject objLetteraAperta;
	public GameObject objLetteraHires;
	public GameObject objBustaTerra;
	public GameObject objData;
	public SpriteRenderer fade;
	private AudioSource stndAudio;
	private AudioSource letturaAudio;
	public MMT.MobileMovieTexture handVideo;
	[HideInInspector]
	public musicManager mManager;
	
	private SpriteRenderer fondoLettura;
	private SpriteRenderer letteraChiusa;
	private SpriteRenderer letteraAperta;
	private SpriteRenderer letteraHires;
	private SpriteRenderer bustaTerra;
	private SpriteRenderer dataPalermo;
	private Vector3 letDestScale = new Vector3(0.45f, 0.45f, 0.45f);
	private Vector3 letOrgScale;
	private Transform letteraTrn;
	private bool videoEnd;
	private bool stopForzato;
	private bool canSkip;
	private int condition;
	
	private List<centerMeOnTitle> lista = new List<centerMeOnTitle>();
	
	void Awake()
	{
		Screen.showCursor = false;
		Cursor.SetCursor(null,Vector2.zero,CursorMode.Auto);
		fondoLettura = objPaginaLettura.GetComponent<SpriteRenderer>();
		letteraChiusa = objLetteraChiusa.GetComponent<SpriteRenderer>();
		letteraAperta = objLetteraAperta.GetComponent<SpriteRenderer>();
		letteraHires = objLetteraHires.GetComponent<SpriteRenderer>();
		bustaTerra = objBustaTerra.GetComponent<SpriteRenderer>();
		dataPalermo = objData.GetComponent<SpriteRenderer>();
		letteraTrn = objLetteraHires.transform;
		letOrgScale = letteraTrn.localScale;
	}
	
	// Use this for initialization
	void Start () 
	{
		mManager = (GameObject.Find("managerMusica")).GetComponent<musicManager>();
		mManager.mPause();
		videoEnd = false;
		stopForzato = false;
		letturaAudio = GetComponent<AudioSource>();
		Camera.main.GetComponent<TapRecognizer>().OnGesture += OnTap;
		condition = 0;
		fade.color = new Color(1.0f,1.0f,1.0f,0.0f);
	}
	
	void OnTap(TapGesture gesture)
	{
		if (!canSkip) return;
		// condition is 0 before the video, 1 while it plays and 2 during the letter.
		if (condition == 1)
		{
			int par = 1;
			UnityAnalytics.CustomEvent("SkipIntro",new Dictionary<string, object>{{"par",par}});
			stopVideo();
		}
		else if (condition == 2)
		{
			int par = 1;
			UnityAnalytics.CustomEvent("SkipLettera",new Dictionary<string, object>{{"par",par}});
			prepareLoad();
		}
	}
	
	void startLettura()
	{
		condition = 2;
		letturaAudio.slPlayPlain(mManager.getMusicVolume());
		// Fires prepareLoad 2 s before the reading clip ends, so the fade-out overlaps its tail; a
		// 30 s clip triggers it at 28 s. A tap calls prepareLoad earlier and cancels this.
		Invoke("prepareLoad",letturaAudio.clip.length-2.0f);
		StartCoroutine("doStartLettura");
	}
	
	IEnumerator doStartLettura()
	{
		// StartCoroutine runs this at once up to the first yield, so canSkip is already cleared
		// when the tap that stopped the video returns.
		canSkip = false;
		fondoLettura.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letteraAperta.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letteraChiusa.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letteraHires.color = new Color(1.0f,1.0f,1.0f,0.0f);
		bustaTerra.color = new Color(1.0f,1.0f,1.0f,0.0f);
		dataPalermo.color = new Color(1.0f,1.0f,1.0f,0.0f);
		objPaginaLettura.SetActive(true);
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime*3.0f)
		{
			fondoLettura.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			bustaTerra.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			yield return new WaitForEndOfFrame();
		}
		// The loops stop with i near but not at 1, so end values are set explicitly.
		fondoLettura.color = new Color(1.0f,1.0f,1.0f,1.0f);
		bustaTerra.color = new Color(1.0f,1.0f,1.0f,1.0f);
		yield return new WaitForSeconds(1.0f);
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime*3.0f)
		{
			bustaTerra.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(1.0f,0.0f,i));
			letteraChiusa.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			yield return new WaitForEndOfFrame();
		}
		bustaTerra.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letteraChiusa.color = new Color(1.0f,1.0f,1.0f,1.0f);
		yield return new WaitForSeconds(1.0f);
		rumorePagine.slPlayPlain(mManager.sfxVol);
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime*4.0f)
		{
			letteraChiusa.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(1.0f,0.0f,i));
			letteraAperta.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			yield return new WaitForEndOfFrame();
		}
	    // The reading page has been opaque since the first fade, so the video objects are switched
	    // off only now.
	    videoDisable();
		letteraChiusa.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letteraAperta.color = new Color(1.0f,1.0f,1.0f,1.0f);
		yield return new WaitForSeconds(1.0f);
		letturaLettera.slPlayPlain(mManager.sfxVol);
		Vector3 destRot = new Vector3(0,0,-10);
		for (float i = 0.0f; i <= 1.0f; i += (Time.deltaTime*0.25f))
		{
			// This loop lasts about 4 s, so skipping is allowed again after roughly 1 s of it.
			if (i >= 0.25f && !canSkip) canSkip = true;
			// Scaled t fades the open letter out within 1 s and the hi-res letter in within 0.5 s;
			// Lerp clamps t above 1.
			letteraAperta.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(1.0f,0.0f,i*4));
			fondoLettura.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(1.0f,0.5f,i*4));
			letteraHires.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i*8));
			letteraTrn.localEulerAngles = Vector3.Slerp(Vector3.zero,destRot,i);
			letteraTrn.localScale = Vector3.Slerp(letOrgScale,letDestScale,i);
			yield return new WaitForEndOfFrame();
		}
		letteraAperta.color = new Color(1.0f,1.0f,1.0f,0.0f);
		fondoLettura.color = new Color(1.0f,1.0f,1.0f,0.5f);
		letteraHires.color = new Color(1.0f,1.0f,1.0f,1.0f);
		letteraTrn.localScale = letDestScale;
		yield return new WaitForEndOfFrame();
		StopCoroutine("doStartLettura");
	}
	
	public void startVideo()
	{
		condition = 1;
		mobileVideoStart();
	}
	
	public void stopVideo()
	{
		stopForzato = true;
		mobileVideoStop();
	}

	void videoDisable()
	{
		if (objStndAlone != null) objStndAlone.SetActive(false);
	    objHandheld.SetActive(false);
	}
	
	void mobileVideoStart()
	{
		stndAudio = objHandheld.GetComponent<AudioSource>();
		stndAudio.volume = mManager.getMusicVolume();
		handVideo.onFinished += OnMobileVideoFinished;
		objHandheld.SetActive(true);
		handVideo.Play();
		stndAudio.slPlayPlain(mManager.getMusicVolume());
	}
	
	void OnMobileVideoFinished(MMT.MobileMovieTexture sender)
	{
		mobileVideoStop();
	}
	
	void mobileVideoStop()
	{
		// Unsubscribed so a video that finishes after a forced stop cannot call startLettura
		// again.
		handVideo.onFinished -= OnMobileVideoFinished;
		stndAudio.slStop();
		handVideo.Stop();
		startLettura();
	}
	
	void prepareLoad()
	{
		canSkip = false;
		// Reached from a tap or the timed Invoke; cancelling the Invoke and clearing canSkip stop
		// the other path from starting the fade a second time.
		CancelInvoke("prepareLoad");
		StopCoroutine("doStartLettura");
		StartCoroutine("doPrepareLoad");
	}
	
	IEnumerator doPrepareLoad()
	{
		float svoice = letturaLettera.volume;
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime*2.0f)
		{
			fade.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			letturaLettera.volume = Mathf.Lerp(svoice,0.0f,i);
			yield return new WaitForEndOfFrame();
		}
		fade.color = new Color(1.0f,1.0f,1.0f,1.0f);
		letturaLettera.volume = 0.0f;
		letturaLettera.Stop();
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime)
		{
			dataPalermo.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(0.0f,1.0f,i));
			yield return new WaitForEndOfFrame();
		}
		dataPalermo.color = new Color(1.0f,1.0f,1.0f,1.0f);
		yield return new WaitForSeconds(2.0f);
		// Music paused in Start resumes here, before the reading audio fades out.
		mManager.mContinue();
		float svol = letturaAudio.volume;
		for (float i = 0.0f; i <= 1.0f; i += Time.deltaTime)
		{
			dataPalermo.color = new Color(1.0f,1.0f,1.0f,Mathf.Lerp(1.0f,0.0f,i));
			letturaAudio.volume = Mathf.Lerp(svol,0.0f,i);
			yield return new WaitForEndOfFrame();
		}
		dataPalermo.color = new Color(1.0f,1.0f,1.0f,0.0f);
		letturaAudio.volume = 0.0f;
		letturaAudio.Stop();
		loadGame();
		StopCoroutine("doPrepareLoad");
	}
	
	void loadGame()
	{
		Camera.main.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		Application.LoadLevel("loader");
	}
	
	public void ready(centerMeOnTitle obj)
	{
		if (!lista.Contains(obj)) lista.Add(obj);
		// Starts only when exactly numeroElementi distinct objects have reported; duplicates are
		// ignored and later calls never start it again.
		if (lista.Count != numeroElementi) return;
		StartCoroutine("waitForStart");
	}
	
	IEnumerator waitForStart()
	{
		yield return new WaitForSeconds(2.0f);
		// startVideo sets condition to 1 right after this, so taps can skip the video from its
		// start.
		canSkip = true;
		startVideo();
		StopCoroutine("waitForStart");
	}
}
