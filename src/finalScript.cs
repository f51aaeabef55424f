/*
 * Runs the end-of-game sequence. Start sends an "EndGame" analytics event. Each centerMeOnTitle
 * registers through ready, and once numeroElementi distinct objects are listed, startVideo runs 3
 * s later. It destroys the UI root, the occluder and three camera components, then plays the hand
 * video with its audio. When the video finishes, resetSecondPart disposes and clears the global
 * caches and frees memory. Two seconds later it activates the registered "endscredits" object and
 * broadcasts doCredits. resetThirdPart, when invoked, destroys the music manager and main camera
 * and then loads "preloader" after 1 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MMT;
using UnityEngine.Cloud.Analytics;

public class finalScript : MonoBehaviour
{
	public int numeroElementi;
	public GameObject objStndAlone;
	public MobileMovieTexture handVideo;

	private AudioSource stndAudio;
	private bool videoEnd;

	private GameObject interfaccia;
	private GameObject occluder;
	private GameObject fingergest;

	private sC scscript;
	private eC ecscript;
	private suggeRandom suggescript;

	private musicManager mmanager;

	private List<centerMeOnTitle> lista=new List<centerMeOnTitle>();

	void Start()
	{
		videoEnd=false;
		
		int par=1;
		
		string evento="EndGame";
		
		Dictionary<string,object>dict=new Dictionary<string, object>();
		dict.Add("par",par);
		UnityAnalytics.CustomEvent(evento,dict);
	}

	#region "public methods chiamati da agenti esterni"

	//fondamentale. inzia tutto da qui
	public void startVideo()
	{
		resetFirstPart();
		mobileVideoStart();
	}
	
	#endregion
	
	#region "Core methods"

	//gestione filmato su cellullari
	void mobileVideoStart()
	{
		objStndAlone.renderer.sortingLayerName="Default";
		objStndAlone.renderer.sortingOrder=0;
		
		stndAudio=objStndAlone.GetComponent<AudioSource>();
		// Removing the handler before adding it keeps a repeated startVideo from registering it
		// twice.
		handVideo.onFinished-=OnMobileVideoFinished;
		handVideo.onFinished+=OnMobileVideoFinished;
		
		objStndAlone.SetActive(true);
		handVideo.Play();

		// The video audio starts at the current music volume, so it matches the background music
		// level.
		AudioSourceExtensions.slPlay(stndAudio,mmanager.getMusicVolume());
	}
	
	void OnMobileVideoFinished(MobileMovieTexture sender)
	{
		// Unsubscribes straight away, so one finished event runs mobileVideoEnd only once.
		handVideo.onFinished -= OnMobileVideoFinished;
		mobileVideoEnd();
	}
	
	//un po' di reset
	void mobileVideoEnd()
	{
		handVideo.Stop();
		AudioSourceExtensions.slStop(stndAudio);

		resetSecondPart();
	}

	//primo reset
	void resetFirstPart()
	{
		interfaccia=GameObject.Find("UI Root");
		occluder=GameObject.Find("occluder");
		
		// These components are fetched from the camera before any are destroyed. The music manager
		// reference is kept for later steps.
		scscript=sC.cameraMain.GetComponent<sC>();
		ecscript=sC.cameraMain.GetComponent<eC>();
		suggescript=sC.cameraMain.GetComponent<suggeRandom>();
		
		//ottengo il riferimento al controller della musica di fondo
		mmanager=sC.mM;
		
		if(interfaccia!=null)
		{
			Destroy(interfaccia);
		}
		
		if(occluder!=null)
		{
			Destroy(occluder);
		}
		
		if(scscript!=null)
		{
			Destroy(scscript);
		}
		
		if(ecscript!=null)
		{
			Destroy(ecscript);
		}
		
		if(suggescript!=null)
		{
			Destroy(suggescript);
		}
	}

	//secondo reset
	void resetSecondPart()
	{
		//svuoto cache
		babel.Traduzione.Dispose();
		HelpManager.Hints.Dispose();
		CMB.Combiner.Dispose();
		aK.Actions.Dispose();
		UDEA.GameKeys.Dispose();

		// Clearing the static references after Dispose lets UnloadUnusedAssets and GC.Collect
		// reclaim what they held.
		babel.Traduzione=null;
		HelpManager.Hints=null;
		CMB.Combiner=null;
		aK.Actions=null;
		UDEA.GameKeys=null;

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	
		Invoke("startEndCredits",2f);
	}

	//avvio sistema crediti
	void startEndCredits()
	{
		CancelInvoke("startEndCredits");

		// The volume is read before mPause and then handed to doCredits, so the credits can use
		// the level the music had.
		float musvol=sC.mM.getMusicVolume();
		sC.mM.mPause();

		// Only list members named "endscredits" are activated. The others stay as they are.
		lista.ForEach(delegate(centerMeOnTitle obj)     
		              { 
			if(obj.gameObject.name=="endscredits")
			{
				obj.gameObject.SetActive(true);
				obj.gameObject.BroadcastMessage("doCredits",musvol,SendMessageOptions.DontRequireReceiver);
			}
		});
	}

	//terzo reset
	void resetThirdPart()
	{
		CancelInvoke("resetThirdPart");
		
		Destroy(mmanager.gameObject);
		Destroy(Camera.main.gameObject);
		
		Invoke("finalLoad",1f);
	}

	//per ricarica sicurezza
	void finalLoad()
	{
		CancelInvoke("finalLoad");

		Application.LoadLevel("preloader");
	}
	#endregion

	//controllo che tutto sia pronto
	public void ready(centerMeOnTitle obj)
	{
		// A repeated object is not added again. The start needs the count to equal numeroElementi
		// exactly: with 3, the third distinct object triggers the 3 s wait.
		if(!lista.Contains(obj))lista.Add(obj);

		if(lista.Count!=numeroElementi)return;

		StartCoroutine("waitForStart");
	}

	IEnumerator waitForStart()
	{
		yield return new WaitForSeconds(3f);

		startVideo();

		StopCoroutine("waitForStart");
	}
}
