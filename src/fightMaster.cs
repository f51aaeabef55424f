/// Classe generale di controllo del minigioco

using System;
using static UDEA;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class fightMaster : MonoBehaviour {

	[Header("token che attiva il minigame")]
	public string tokenAttivatore;
	public int valoreAtteso;
	[Header("portato a 1 se endgame o skip da fightCosmetics")]
	public string tokenCompletato;
	[Header("il gameobject di fightEnemy")]
	public fightEnemy enemy;
	[Header("sprite quando il player è colpito e valori game")]
	public SpriteRenderer colpito;
	/// <summary>
	/// numeroAttacchi is how many parries defeat the enemy and is the denominator of its energy.
	/// numeroAttacchiRicaricaEnemy is how many attacks in a row the player may lose before the
	/// enemy's energy is restored.
	/// </summary>
	public int numeroAttacchi;
	public int gemmaUltimoAttacco;
	public int numeroAttacchiRicaricaEnemy;
	public float durataAttaccoMinima;

	/// <summary>
	/// Start sets each gem's id to its list index. That index is compared with attaccoAttuale and
	/// used by the enemy to tint the glow, so the order must match.
	/// </summary>
	[Header("il loro ordine è importante")]
	public List<fightPuls> gemme = new List<fightPuls> ();

	[Header("scarica bianco")]
	public float scaricaWhite = 1;

	[HideInInspector]
	public bool canPlay = false;

	public SpriteRenderer scarica;
	public SpriteRenderer manoChiusa;
	public MeshRenderer manoAperta;
	public Sprite[] seqScarica;

	[Header("suono del player colpito")]
	public AudioSource playerHit;
	[Header("suono di sottofondo del mostro")]
	public AudioSource mostroFondo;
	[Header("suono della scarica elettrica")]
	public AudioSource suonoScarica;
	[Header("fight musica intro")]
	public AudioSource musicIntro;
	[Header("brano fight")]
	public AudioSource musicTheme;

	public List<GameObject> figli = new List<GameObject>();
	/// <summary>
	/// Index of the gem the open attack needs, or -1 while no attack is open.
	/// </summary>
	private int attaccoAttuale;
	/// <summary>
	/// Remaining hits. It starts at numeroAttacchi and drops by one per parry; divided by
	/// numeroAttacchi it gives the enemy energy, e.g. 3 of 5 gives 0.6.
	/// </summary>
	private int indiceAttacco;
	private int indiceScarica;
	/// <summary>
	/// Attacks lost in a row; a parry resets it.
	/// </summary>
	private int sconfitte;
	private float durataAttaccoAttuale;

	#region Unity events

	void Start() {
		// A game already completed stays off and does not subscribe. Otherwise it starts now if
		// the activation key already holds valoreAtteso, and it listens for a later key event
		// either way.
		if (GameKeys.Valuei (tokenCompletato, "value") == 0) {
			if (GameKeys.Valuei (tokenAttivatore, "value") != valoreAtteso) {
				spegniTutti ();
			} else {
				accendiTutti ();
			}

			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
			gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);

			for (int i = 0; i < gemme.Count; i++) {
				gemme [i].id = i;
			}
		} else {
			spegniTutti ();
		}
	}

	#endregion

	/// Fine gioco, chiamata o quando finisce o quando si skippa
	public void gameCompleto() {
		stopMusic ();
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);

		canPlay = false;
		CancelInvoke ();
		StopAllCoroutines ();
		attaccoAttuale = -1;
		gemmeRefresh ();
		colpito.enabled = false;
		AudioSourceExtensions.slStop (mostroFondo);
		BroadcastMessage ("minigameCompleted", SendMessageOptions.DontRequireReceiver);
	}

	/// Fase PREATTACCO, se # di attacchi è superato il # di ricariche
	/// Faccio rigenerare all'enemy i suoi attacchi cliccabili e riparto
	private void preAttacco() {
		canPlay = false;

		// Example with numeroAttacchiRicaricaEnemy = 3: after three lost attacks in a row the
		// enemy gets back all numeroAttacchi hits and full energy.
		if (sconfitte >= numeroAttacchiRicaricaEnemy) {
			indiceAttacco = numeroAttacchi;
			sconfitte = 0;
		}

		enemy.setEnergy((float)indiceAttacco / (float)numeroAttacchi);
		enemy.mostraPreAttacco ();
	}

	/// Chiamata al termine del PREattacco
	public void preattaccoCompletato() {
		canPlay = false;
		calcolaSequenza ();
	}

	/// Calcola l'attaco corrente
	private void calcolaSequenza() {
		// While more than one hit remains the gem is random; the final attack always uses
		// gemmaUltimoAttacco.
		if (indiceAttacco > 1) {
			attaccoAttuale = UnityEngine.Random.Range(0, gemme.Count);
		} else {
			attaccoAttuale = gemmaUltimoAttacco;
		}

		// The window shrinks as the enemy weakens. With durataAttaccoMinima 0.5, the player has 2
		// s with 4 hits left and 0.5 s with 1 left.
		durataAttaccoAttuale = durataAttaccoMinima * indiceAttacco;
		attacco ();
	}

	/// Inizio del ciclo di animazioni
	private void attacco() {
		enemy.mostraAttacco (attaccoAttuale);

		gemmeRefresh ();	//cicla le gemme
		canPlay = true;		//il pre-attacco ctrl > canPlay

		// If no gem is clicked before this timer fires, the attack counts as lost; pulsAction
		// cancels it.
		Invoke ("attaccoCompletato", durataAttaccoAttuale);	//reset attacco
	}

	/// Fine del ciclo di animazioni
	private void attaccoCompletato() {
		attaccoAttuale = -1;
		// Reached on timeout or a wrong gem. The streak grows and the enemy plays its win clip at
		// unchanged energy.
		enemy.fadeToWhite ();
		gemmeRefresh ();
		sconfitte++;

		enemy.win((float)indiceAttacco / (float)numeroAttacchi);	//fine animazione di hit/win
		CancelInvoke("attaccoCompletato");
	}

	/// Visuale del colpo ricevuto
	public void hitPlayer() {
		playerHit.slPlay();
		StartCoroutine("hitMe");
	}

	/// Attacco fermato quando cliccato
	private void attaccoSventato() {
		attaccoAttuale = -1;
		gemmeRefresh (); 

		// On a parry the enemy loses one hit and the losing streak ends. At 0 hits the game goes
		// through skipGame to the enemy's death clip.
		indiceAttacco--;
		sconfitte = 0;

		if (indiceAttacco > 0) {
			enemy.hit((float)indiceAttacco / (float)numeroAttacchi);	//fine animazione di attack/hitSucc
		} else {
			skipGame();
		}

	}

	#region skip

	/// Chiamato da fightSkip quando si clicca su skip
	public void skipGame() {
		CancelInvoke ();
		StopAllCoroutines ();
		scarica.color = scarica.color.ZeroAlpha ();

		// A hidden open hand means spegniGemme hid the gems during a discharge that
		// StopAllCoroutines cut short, so they are shown again.
		if (!manoAperta.enabled) {
			accendiGemme ();
		}

		// Energy 0 makes the enemy play its death clip.
		enemy.hit (0);	//fine animazione di hit/death
	}

	#endregion

	/// Callback al click della gemma: ref fightPuls.cs
	public void pulsAction(int val) {
		canPlay = false;
		indiceScarica = val;
		// The timeout is cancelled first so that attaccoCompletato cannot run while the defence
		// plays.
		CancelInvoke ("attaccoCompletato");

		bool esito = false;
		if (val == attaccoAttuale) {
			esito = true;
		} else {
			esito = false;
		}

		StartCoroutine ("eseguiDifesa", esito);
	}

	/// Esecuzione della difesa
	private IEnumerator eseguiDifesa(bool esito) {
		
		// With no open attack the discharge effect is skipped and only the outcome below runs.
		if (attaccoAttuale != -1) {
			suonoScarica.slPlay(0.9f, 1.1f);
			yield return new WaitForSeconds(0.2f);
			spegniGemme();
			yield return new WaitForSeconds(0.2f);

			float tempo = Time.time;
			Color colG = gemme [indiceScarica].colore;
			// scaricaWhite blends the clicked gem's colour toward white: 0 keeps the gem colour
			// and 1 gives pure white.
			Color col = Color.Lerp(colG, Color.white, scaricaWhite);
			Color colA = new Color(col.r, col.g, col.b, 1f);
			Color colB = new Color(col.r, col.g, col.b, 0f);

			scarica.enabled = true;

			// For two seconds, each pass shows a random discharge frame and fades it from opaque
			// toward a random partial transparency, at a random rate of 4 to 8 per second.
			while (Time.time < tempo + 2) {
				scarica.sprite = seqScarica [UnityEngine.Random.Range(0, seqScarica.Length)];
				float speed = UnityEngine.Random.Range(4f, 8f);
				float dest = UnityEngine.Random.value;

				for (float vis = 0; vis <= dest; vis += Time.deltaTime*speed) {
					scarica.color = Color.Lerp(colA, colB, vis);
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
			}

			scarica.enabled = false;
			accendiGemme();
		}

		yield return new WaitForEndOfFrame();

		if (esito) {
			attaccoSventato();
		} else {
			attaccoCompletato();
		}

		StopCoroutine ("eseguiDifesa");
	}

	#region Gemme

	/// refresh delle gemme
	private void gemmeRefresh() {
	}

	/// Spengo le gemme
	private void spegniGemme() {
		gemme.ForEach (obj => {
			obj.gameObject.SetActive(false);
		});
		manoAperta.enabled = false;
		manoChiusa.enabled = true;
	}

	/// Accendo le gemme in ordine random
	private void accendiGemme() {		
		gemme.ForEach (obj => {
			obj.gameObject.SetActive(true);
		});

		int j = UnityEngine.Random.Range(0, gemme.Count);
		// Swaps one random gem with the gem two places later, wrapping around. With four gems, j =
		// 3 gives k = 5, which wraps to 1.
		int k = j + 2;
		if (k >= gemme.Count) {
			k = k - gemme.Count;
		} 

		Vector3 pos1 = gemme [j].transform.localPosition;
		Vector3 pos2 = gemme [k].transform.localPosition;

		gemme [j].transform.localPosition = pos2;
		gemme [k].transform.localPosition = pos1;

		manoAperta.enabled = true;
		manoChiusa.enabled = false;
	}

	#endregion

	#region Internal

	/// <summary>
	/// Un'attivazione da altro game
	/// </summary>
	private void OnKeyEventHappened(object source, UDEAEvent e) {
		cmlData data = source as cmlData;
		// The key name is compared ignoring case, and the game starts only when the value equals
		// valoreAtteso.
		if (string.Compare(data.data_type, tokenAttivatore, true) == 0 && data.Int("value") == valoreAtteso) {
			accendiTutti ();
		}
	}

	/// Spengo tutto
	void spegniTutti() {
		AudioSourceExtensions.slStop (mostroFondo);

		CancelInvoke ();
		StopAllCoroutines ();
		attaccoAttuale = -1;
		gemmeRefresh ();
		// The broadcast is sent before figli are deactivated, while their components can still
		// receive it.
		BroadcastMessage ("minigameDisabled", SendMessageOptions.DontRequireReceiver);

		figli.ForEach (obj => {
			obj.SetActive(false);
		});
		colpito.enabled = false;
		scarica.enabled = false;

		manoAperta.enabled = false;
		manoChiusa.enabled = false;

		stopMusic ();
	}

	/// Accendo tutto
	void accendiTutti() {
		startMusic();

		figli.ForEach (obj => {
			obj.SetActive(true);
		});

		BroadcastMessage ("minigameEnabled", SendMessageOptions.DontRequireReceiver);

		// A new fight begins with full energy, no losing streak, and input blocked until the first
		// attack opens.
		indiceAttacco = numeroAttacchi;
		colpito.enabled = true;
		colpito.color = new Color(1, 1, 1, 0);

		manoAperta.enabled = true;
		manoChiusa.enabled = false;

		scarica.enabled = false;

		sconfitte = 0;
		canPlay = false;
		AudioSourceExtensions.slPlay(mostroFondo);

		enemy.primoAttacco ();
	}

	void startMusic() {
		sC.mM.mPause ();
		musicIntro.volume = sC.mM.getMusicVolume ();
		musicIntro.Play ();
		// The theme is scheduled 0.1 s before the intro clip ends.
		Invoke ("playMusic", musicIntro.clip.length - 0.1f); // hot fix per multipla istanza di intro + theme
	}

	void playMusic() {
		musicTheme.volume = sC.mM.getMusicVolume ();
		musicTheme.Play ();
		CancelInvoke ("playMusic");
	}

	void stopMusic() {
		musicIntro.Stop ();
		musicTheme.Stop();
		sC.mM.mContinue ();
	}

	void LateUpdate() { // level volume with scene
		// Keeps the theme at the scene music volume every frame while it plays.
		if (musicTheme.isPlaying) {
			musicTheme.volume = sC.mM.getMusicVolume ();
		}
	}

	IEnumerator hitMe() {
		colpito.enabled = true;
		colpito.color = new Color(1, 1, 1, 1);
		// Alpha falls by twice the frame time, so the flash for a hit on the player lasts about
		// half a second.
		for (float vis = 0; vis <= 1; vis += Time.deltaTime*2) {
			colpito.color = new Color(1, 1, 1, Mathf.Lerp(1f, 0f, vis));
			yield return new WaitForEndOfFrame();
		}
		colpito.color = new Color(1, 1, 1, 0f);
		colpito.enabled = false;
		StopCoroutine("hitMe");
	}

	/// cycling enemy
	public void attackAgain() {
		preAttacco();
	}

	/// evento chiamato all'uscita dal game della scena
	private void OnLeaveScene(object source, UDEAEvent e){
		stopMusic ();
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}

	#endregion
}
