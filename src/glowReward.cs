using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the sprite in and out, optionally with a sound, when the key campoAtteso reaches
/// valoreAtteso; only reacts while the sprite is visible.
/// </summary>
public class glowReward : MonoBehaviour {
	// Attributo sul quale agire
	public string campoAtteso = string.Empty;
	public string sottoCampoAtteso = "value";
	// Valore atteso per svolgere l'animazione
	public int valoreAtteso;
	// Gestisco l'eventuale presenza di un audio
	public bool audio = true;
	public float audioDelay;
	// Gestisco l'animazione visuale
	public bool video = true;
	public float videoDelay;
	// Gestisco la sparizione del cultello rosso se già fatto
	public GameObject tappoHard;
	// Variabili interne
	private SpriteRenderer me;
	private AudioSource suono;


	void Awake() {
		me = GetComponent<SpriteRenderer>();
		suono = GetComponent<AudioSource>();
		// Starts fully transparent so nothing shows until doVideo raises the alpha.
		me.color = new Color(1,1,1,0f);
	}

	void Start() {
		// With an empty campoAtteso no key listener is attached, so only forceEvent can trigger
		// the effect.
		if(campoAtteso!=string.Empty) {
			// Se il valore non è già raggiunto ascolto il gioco
			if(SYLADOR.GameKeys.Valuei(campoAtteso,sottoCampoAtteso) != valoreAtteso) {
				// Se passo via distruggo
				gC.gControl.AbbandonaScena += OnLeaveScene;
				// Subscribes only when the target is not already reached, so a value met before
				// the scene loads never replays the effect.
				CMLGameKeys.OnKeyEvent += OnKeyEventHappened;	
			}
		}
		// Imposto l'aspetto secondo la difficoltà
		reSetDifficulty(SYLADOR.GameKeys.GetFirstNodeOfType("difficulty"));
		// Mi aggiungo alla collezione di quelli a scena
		gC.gControl.glowRewardScript.Add(this);
	}

	public void reSetDifficulty(cmlData dato) {
		if(tappoHard!=null) {
			// The blocker is shown only when the per-difficulty skipminis count is negative; zero
			// or more hides it.
			int quante = dato.Int("skipminis_"+dato.String("value"));
			if(quante<0) {
				tappoHard.SetActive(true);
			} else {
				tappoHard.SetActive(false);
			}
		}
	}

	private void OnKeyEventHappened(object source, SYLADOREvent e) {
		cmlData dato = source as cmlData;
		// The listener stays attached while the sprite is off screen, so a match seen while
		// invisible is ignored and a later one can still fire.
		if(dato.data_type == campoAtteso && dato.Int(sottoCampoAtteso) == valoreAtteso && me.isVisible) {
			// Parte audio
			if(audio) {
				Invoke("doAudio",audioDelay);
			}
			// Parte video
			if(video) {
				StartCoroutine("doVideo");
			}
			// Rimuovo l'evento
			CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		}
	}

	public void forceEvent() {
		if(me.isVisible) {
			// Parte audio
			if(audio) {
				Invoke("doAudio",audioDelay);
			}
			// Parte video
			if(video) {
				StartCoroutine("doVideo");
			}
			// Rimuovo l'evento
			CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		}
	}
	
	private IEnumerator doVideo() {
		yield return new WaitForSeconds(videoDelay);
		me.color = new Color(1,1,1,0f);
		float count = 0;
		// Alpha rises at twice deltaTime per frame, so each half of the fade lasts about half a
		// second and the whole glow about one second.
		while(count <= 1f) {
			me.color = new Color(1,1,1,count);
			yield return new WaitForEndOfFrame();
			count += Time.deltaTime*2f;
		}
		// Resets to exactly 1 because the fade-in loop can overshoot past 1.
		count = 1f;
		while(count >= 0) {
			me.color = new Color(1,1,1,count);
			yield return new WaitForEndOfFrame();
			count -= Time.deltaTime*2f;
		}
		me.color = new Color(1,1,1,0f);
		StopCoroutine("doVideo");
	}

	private void doAudio() {
		suono.slPlay();
	}

	// All'uscita dalla scena rimuovo gli eventi
	private void OnLeaveScene(object source, SYLADOREvent e) {
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		gC.gControl.glowRewardScript.Remove(this);
	}
}
