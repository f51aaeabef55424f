using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draw-the-symbols minigame: guide symbols cycle and fade in turn, each recognised drawing is
/// added, and a full-length input is checked against seqCorretta.
/// </summary>
public class gestureMinigame : MonoBehaviour {
	
	/// <summary>
	/// The sort layer of the sprite that simulate the finger's trail.
	/// </summary>
	public string ditoSortLayer="CLOSEUP";
	
	/// <summary>The sorting order of the sprite that simulate the finger's trail.
	/// This sorting order must be higher than the second symbol's sorting order, because it's drawn
	/// on the animation sequence.
	/// </summary>
	public int ditoSortinOrder=105;
	
	/// <summary>
	/// The sorting order of the sprite that simulate a symbol drawn.
	/// This sorting order will be sortingOrder for the first symbol and sortingOrder - 1 for the second.
	/// </summary>
	public int simboloSortingOrder=104;

	
	/// <summary>
	/// The new tollerance on drag detection. This value can be changed for testing purpose or to make easier the gesture.
	/// </summary>
	public float nuovaTolleranzaDrag=2f;

	
	/// <summary>
	/// A variable that add additional time to remove finger object when release.
	/// Finger's trail is removed after this time is elapsed + 0.1 seconds.
	/// </summary>
	public float tempoAggiuntivoPersistenzaDito = 0.5f;
	
	/// <summary>
	/// The duration in seconds of a symbol animation. When this time is spent the next symbol is showed.
	/// </summary>
	public float durataSimbolo = 2f;
		
	/// <summary>
	/// The durata dell'animazione di fade.
	/// Il fade avviene sul simbolo corrente che scompare e su quello successivo che appare.
	/// </summary>
	public float velocFade=2f;
	
	/// <summary>
	/// The offset that provide a position for gestureMarker.
	/// </summary>
	private Vector3 offset=new Vector3(0f,0f,-0.1f);

	/// <summary>
	/// The finger's marker object.
	/// </summary>
	public GameObject dito;
	
	/// <summary>
	/// Gets or sets the game token.
	/// Set this token with CML and set -> true and the minigame will be completed.
	/// </summary>
	public string gameToken;

	/// <summary>
	/// Gets or sets the setup token.
	/// Set this token with CML and set -> 1 to allow using the minigame.
	/// Allow sequences made by more than one tutorial to be disposed ad different times.
	/// </summary>
	public string setupToken;

	/// <summary>
	/// The simboli symbol.
	/// You have to provide the right one with a custom editor trasformation.
	/// The 2 symbols must be of ghostFX class and provide id value : 1 or 2.
	/// Symbols id are set as names when class is initialized.
	/// </summary>
	public List<ghostFX> seqSimboli;
	
	/// <summary>
	/// The sequenza corretta of symbols to reveal.
	/// </summary>
	public List<string> seqCorretta;
	
	/// <summary>
	/// The contatori. A sprite renderer with a digit that show the sequenza corretta progression.
	/// </summary>
	public List<SpriteRenderer> contatori;
	
	/// <summary>
	/// Use a sound effect when symbol has been recognized.
	/// </summary>
	public AudioSource simboloRiconosciuto;
	
	/// <summary>
	/// Use a sound effect when a wrong sequence has been put in.
	/// </summary>
	public AudioSource sequenzaErrata;
	
	/// <summary>
	/// Use a sound effect when a correct sequence has been completed.
	/// </summary>
	public AudioSource sequenzaCompletata;
	
	private List<string> seqImmessa = new List<string>();
	[HideInInspector]public bool freeze;

	private PointCloudRegognizer recognizer;
	private DragRecognizer dragReco;
	
	private int dragFingerIndex;
	private int idx;
	private int idxPrev;
	private float startTollerance;
	private float lineTime;
	private float tempoSimbolo;
	private float tempoFade;
	private float incFade;
	private float incSimbolo;
	private Transform ditoTrn;
	private TrailRenderer ditoLine;
	private GameObject ditoTemp;
	private bool gameComplete;
	private bool tokenSbloccato;

	#region "unity callbacks"
	
	void Awake()
	{
		recognizer = GetComponent<PointCloudRegognizer>();
		dragReco=sC.cameraMain.GetComponent<DragRecognizer>();
		// The original drag tolerance is stored so it can be restored when the game ends or
		// closes.
		startTollerance=dragReco.MoveTolerance;
		
		recognizer.enabled = false;
		freeze=true;
		
		// Every symbol starts hidden; -999 is passed wherever a symbol is only being hidden.
		for(idx=0;idx<seqSimboli.Count;idx++)
		{
			seqSimboli[idx].setAlpha(0f,-999);					
		}
		
		idx=0;
		idxPrev=-1;
		
		tokenSbloccato=false;	
	}
	
	void Start()
	{
		// Input handlers are attached only while the game is unsolved; once gameToken is set,
		// nothing is subscribed.
		if(UDEA.GameKeys.Valuei(gameToken,"value")==0)
		{
			sC.cameraMain.GetComponent<DragRecognizer>().OnGesture+=OnDrag;	
			CMLGameKeys.OnKeyEvent+=OnKeyEventHappened;
			gC.gControl.AbbandonaScena+=OnLeaveScene;
		}

		// setupToken may already be 1 at load, or it can arrive later through OnKeyEventHappened.
		if(UDEA.GameKeys.Valuei(setupToken,"value")==1)
		{
			//se il setup è pronto si sblocca tutto
			tokenSbloccato=true;
		}

	}
	#endregion
	
	#region "metodi pubblici"
	
	//handling di startMinigame
	void popped()
	{		
		idx=0;
		for(idx=0;idx<seqSimboli.Count;idx++)
		{
			seqSimboli[idx].setAlpha(0f,-999);					
		}
		
		idx=0;
		for(idx=0;idx<contatori.Count;idx++)
		{
			contatori[idx].enabled=false;
		}
		
		seqImmessa.Clear();	
	}
	
	/// <summary>
	/// Starts or restarts a round: the guide goes back to the first symbol with no previous one,
	/// and the timers restart from now.
	/// </summary>
	void popUpIn()
	{
		freeze=true;
		
		idx=0;
		for(idx=0;idx<seqSimboli.Count;idx++)
		{
			seqSimboli[idx].setAlpha(0f,-999);					
		}
		
		idx=0;
		for(idx=0;idx<contatori.Count;idx++)
		{
			contatori[idx].enabled=false;
		}
		
		sC.screenController.setMinZoom();
		
		recognizer.enabled = true;
		// A looser drag tolerance together with no pinch keeps drawing from being read as camera
		// moves.
		dragReco.MoveTolerance = nuovaTolleranzaDrag;
		sC.noPinch=true;
		
		
		idx=0;
		idxPrev=-1;
		
		tempoSimbolo=Time.fixedTime;
		tempoFade=Time.fixedTime;
		
		seqImmessa.Clear();
		freeze=false;
	}
	
	//mostra contatori quando input
	void showContatori()
	{
		// Assumes contatori holds at least as many entries as seqCorretta; one counter is lit per
		// symbol drawn.
		for (int i = 0; i < seqImmessa.Count; i++) 
		{
			contatori[i].enabled=true;
			
		}
	}
	
	public void completato()
	{
		freeze=true;
		// Stops any pending reset so a finished game cannot be restarted.
		StopAllCoroutines();
		StartCoroutine("doCompletato");
	}
	
	IEnumerator doCompletato()
	{
		yield return new WaitForSeconds(0.25f);
		AudioSourceExtensions.slPlay(sequenzaCompletata);
		
		freeze=true;
		
		dragReco.MoveTolerance=startTollerance;
		recognizer.enabled = false;
		sC.noPinch=false;
		
		// Removes the trail still on screen so it does not outlive the game.
		if(ditoLine!=null)
		{
			Destroy(ditoTrn.gameObject);
		}
		
		float sAlpha1=seqSimboli[idx].getFloat();
		float sAlpha2=idxPrev==-1?0:seqSimboli[idxPrev].getFloat();
		
		// The fade takes about 1/velocFade seconds: at 2 that is 0.5 s, while stepping by
		// fixedDeltaTime on each frame.
		for (float j=0f;j<=1f;j+=Time.fixedDeltaTime*velocFade) 
		{							
			seqSimboli[idx].setAlpha(Mathf.Lerp(sAlpha1,0,j),-999);
			if(idxPrev!=-1)seqSimboli[idxPrev].setAlpha(Mathf.Lerp(sAlpha2,0,j),-999);
			
			yield return new WaitForEndOfFrame();
		}
		
		// The solved flag is stored only after the fade, so popUpOut during the fade still sees
		// the game unsolved.
		UDEA.GameKeys.Seti(gameToken,1,"value");
		
		StopCoroutine("doCompletato");
	}

	public void resetta()
	{
		freeze=true;
		StartCoroutine("doResetta");
	}
	
	IEnumerator doResetta()
	{
		
		yield return new WaitForSeconds(0.5f);
		
		AudioSourceExtensions.slPlay(sequenzaErrata);
		
		
		float sAlpha1=seqSimboli[idx].getFloat();
		float sAlpha2=idxPrev==-1?0:seqSimboli[idxPrev].getFloat();
		
		for (float j=0f;j<=1f;j+=Time.fixedDeltaTime*velocFade) 
		{							
			seqSimboli[idx].setAlpha(Mathf.Lerp(sAlpha1,0,j),-999);
			if(idxPrev!=-1)seqSimboli[idxPrev].setAlpha(Mathf.Lerp(sAlpha2,0,j),-999);
			
			yield return new WaitForEndOfFrame();
		}
		
		
		// popUpIn clears the input and unfreezes, giving a fresh attempt.
		popUpIn();		//fa ripartire il gioco pulendo il resto
		
		StopCoroutine("doResetta");
	}

	void popUpOut()
	{
		freeze=true;
		dragReco.MoveTolerance=startTollerance;
		recognizer.enabled = false;
		sC.noPinch=false;
		
		// Once the game is solved the symbols are left as they are.
		if( UDEA.GameKeys.Valuei(gameToken,"value")==0)
		{

			idx=0;			//funzionalità minigioco finito
			for(idx=0;idx<seqSimboli.Count;idx++)
			{
				seqSimboli[idx].setAlpha(0f,-999);					
			}
			
			idx=0;
			for(idx=0;idx<contatori.Count;idx++)
			{
				contatori[idx].enabled=false;
			}
		}
	}
	#endregion
	
	#region "gestione simboli guida"
	
	////// ciclo simboli
	void FixedUpdate()
	{
		// The timers are held at now while frozen or locked, so the cycle resumes from a full
		// duration.
		if(freeze || !tokenSbloccato)				//setto i tempi
		{
			tempoSimbolo=Time.fixedTime;
			tempoFade=Time.fixedTime;
			return;
		}
		
		incSimbolo=Time.fixedTime-tempoSimbolo;
		
		if(incSimbolo<=durataSimbolo)			//ancora nel ciclo del simbolo visualizato
		{
			incFade=(Time.fixedTime-tempoFade)*velocFade;

			// Shrinks by up to a quarter over durataSimbolo: with 2 s, after 1 s the scale is
			// maxScale - 0.125.
			seqSimboli[idx].locScale(seqSimboli[idx].maxScale-(1f/durataSimbolo*incSimbolo*0.25f));	//rendo più piccolo il simbolo lentamente
			
			// Fades the current symbol in above the previous one as it fades out, using one
			// sorting order below.
			if(incFade<=1)			//fading dei simboli = scambio
			{
				seqSimboli[idx].setAlpha(incFade,simboloSortingOrder);
				
				if(idxPrev!=-1)seqSimboli[idxPrev].setAlpha(1-incFade,simboloSortingOrder-1);
			}
		}
		else
		{
			tempoSimbolo=Time.fixedTime;			//fine ciclo, passo al successivo e azzero
			tempoFade=Time.fixedTime;
			
			idxPrev=idx;
			
			idx++;
			// Wraps so the guide loops through the symbols indefinitely.
			if(idx==seqSimboli.Count)idx=0;
		}
	}
	#endregion
	
	#region "gestione check input"
	void checkSeq()					//confronto sequenza
	{
		// Input is checked only at full length; a wrong symbol at any place resets the whole
		// sequence.
		if(seqImmessa.Count==seqCorretta.Count)
		{
			gameComplete=true;
			for (int i = 0; i < seqImmessa.Count; i++) 
			{
				if(seqImmessa[i]!=seqCorretta[i])
				{
					gameComplete=false;
					break;
				}
			}
			
			if(gameComplete)
			{
				completato();
			}
			else
			{				
				resetta();		//ripete il minigioco
			}
		}
	}
	
	void OnCustomGesture(PointCloudGesture gesture)
	{

		if(freeze || gC.overlayOps || sC.noInput || gC.guiOps || UDEA.GameKeys.Valuei(setupToken,"value")==0)return;
		
		// Only a drawing of the symbol shown right now counts, so the player enters symbols as the
		// guide shows them.
		if(gesture.RecognizedTemplate.name==seqSimboli[idx].id)
		{
			AudioSourceExtensions.slPlay(simboloRiconosciuto);
			
			seqSimboli[idx].Flash(2f);
			seqImmessa.Add(seqSimboli[idx].id);			
			
			showContatori();
			
			if(seqImmessa.Count==seqCorretta.Count)		//ha inserito l'ultimo simbolo
			{
				checkSeq();									//da il risultato
			}
		}
	}
	
	//un solo drag alla  volta
	public void OnDrag(DragGesture gesture)
	{
		if(freeze || gC.overlayOps || sC.noInput || gC.guiOps || UDEA.GameKeys.Valuei(setupToken,"value")==0)return;
		
		// Only the first finger of the gesture is followed, and later phases must come from the
		// finger that started the drag.
		var finger = gesture.Fingers[0];
		
		if (gesture.Phase == ContinuousGesturePhase.Started)
		{
			dragFingerIndex = finger.Index;
			lineTime=	Time.time;
			ditoTemp=(GameObject)Instantiate(dito,sC.cameraMain.ScreenToWorldPoint(gesture.StartPosition)+offset,Quaternion.identity);
			ditoTrn=ditoTemp.transform;
			ditoLine=ditoTrn.GetComponent<TrailRenderer>();
			
			//cambio zenidex ditoline per sortingOrder
			ditoLine.renderer.sortingLayerName=ditoSortLayer;
			ditoLine.renderer.sortingOrder=ditoSortinOrder;
		}
		else if (finger.Index == dragFingerIndex)
		{
			if (gesture.Phase == ContinuousGesturePhase.Updated)
			{
				ditoTrn.position=sC.cameraMain.ScreenToWorldPoint(gesture.Position)+offset;
			}
			else if (gesture.Phase == ContinuousGesturePhase.Ended)
			{
				if(ditoLine!=null)
				{
					// The trail lasts the drag time plus the extra persistence; at 0.7 s or less
					// the trail is destroyed at once, a longer one once it has faded.
					ditoLine.time=Time.time-lineTime+tempoAggiuntivoPersistenzaDito;

					if(ditoLine.time <=0.7f)
					{
						Destroy(ditoTrn.gameObject);
					}
					else
					{
						Destroy(ditoTrn.gameObject,ditoLine.time);
					}
				}

				dragFingerIndex = -1;
			}
		}
	}
	
	void OnKeyEventHappened(object source,UDEAEvent e)
	{
		// Assumes every key event source is a cmlData; only setupToken reaching 1 unlocks the
		// cycle.
		cmlData token=(source as cmlData);

		if(token.data_type==setupToken && token.Int("value")==1)
		   {
				tokenSbloccato=true;
		   }
	}
	#endregion
	
	#region "unity events callback"	
	public void OnLeaveScene(object source,UDEAEvent e)
	{
		sC.cameraMain.GetComponent<DragRecognizer>().OnGesture-=OnDrag;
		CMLGameKeys.OnKeyEvent-=OnKeyEventHappened;
		gC.gControl.AbbandonaScena-=OnLeaveScene;
	}
	#endregion
}
