/*
 * Drives the enemy's side of the fight. The master calls primoAttacco, mostraPreAttacco,
 * mostraAttacco, fadeToWhite, win and hit, and each of these plays a named clip on the Animation
 * component, updates the energy bar through its "_Progress" material float, plays sounds or fades
 * tentacles with coroutines. mostraPreAttaccoCompletato, winEnd, reAttack and morteEnd hand
 * control back to the master, which closes the loop of pre-attack, attack, then win or hit. tentas
 * and glows are parallel lists read with one index, and the master's BroadcastMessage reaches
 * minigameEnabled, minigameDisabled and minigameCompleted.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animation))]
public class fightEnemy : MonoBehaviour {

	[Header("il master script del gioco")]
	[Tooltip("il master script sta nel padre di tutta la cartella del minigame, enemy deve essere figlio diretto del master.")]
	public fightMaster master;
	[Header("sprite che mostra il colpo subito dal mostro")]
	[Tooltip("Linkare lo sprite del mostro colpito, deve essere figlio di enemy e non deve contenere animazioni")]
	public SpriteRenderer colpito;
	[Header("la barra di energia del mostro")]
	[Tooltip("Linkare il gameobject (quad) della barra energya del mostro")]
	public MeshRenderer barra;
	[Tooltip("indica il layer order della barra di energia")]
	[Header("layer order della barra di energia")]
	public int barraOrder;

	[Header("colore del tentacolo in attacco")]
	public Color fadeToNormal;

	[Header("latrati mostrone a gravita crescente")]
	public AudioSource[] enemyHit;
	[Header("suono tentacolo che swosha")]
	public AudioSource tentacleSwoosh;
	[Header("mostro che attacca")]
	public AudioSource monsterAttack;
	[Header("mostro roar generico")]
	public AudioSource monsterRoar;
	[Header("tentacolo quando compare")]
	public AudioSource tentacoloSuonoFadeIn;
	[Header("tentacolo quando scompare")]
	public AudioSource tentacoloSuonoFadeOut;
	[Header("tentacolo quando diventa bianco")]
	public AudioSource tentacoloSuonoChange;

	/// <summary>
	/// The tentacle at index n pairs with glows[n]. mostraAttacco reads glows with every tentacle
	/// index, so glows must hold at least as many entries, in the same order.
	/// </summary>
	public List<Animation> tentas = new List<Animation>();
	public List<Animation> glows = new List<Animation>();

	private int interoTemp;
	/// <summary>
	/// Shared loop counter for the tentacle loops. Coroutines receive their index as a parameter
	/// instead, so a later loop cannot change the index they work on.
	/// </summary>
	private int i;
	private Animation myanim;
	private Animator animBody;
	/// <summary>
	/// Enemy energy from 0 to 1, as passed in by the master. It reaches the bar only through
	/// refreshEnergy, win, showColpito and minigameEnabled, never through setEnergy.
	/// </summary>
	private float energy;

	[Header("velocità dei fade del tentacolo")]
	public float velTentaFadeToWhite = 4;
	public float velTentaFadeIn = 4;
	public float velTentaFadeOut = 4;

	[Header("NOTA: inserire numero dei diversi preattacchi")]
	public int numeroPreAttacchi = 1;

	#region Unity events

	void Awake() {
		// References.
		animBody = GetComponentInChildren<Animator>();
		myanim = GetComponent<Animation>();
	}

	#endregion

	/// Faccio ripartire gli animator del corpo del cartone.
	public void bodyTransition(string nomeTrigger) {
		animBody.SetTrigger(nomeTrigger);
	}

	/// Usato solo se non si hanno Eventi PRE
	public void primoAttacco() {
		// Any tentacle still shown from a previous round fades out before the opening clip starts.
		fadeOutTentacoloAttivo();
		myanim.Play("enemy_primo");
	}

	/// Metodo chiamato quando si ha PRE
	/// Equiprobabilita tra numeroPreAttacchi animazioni
	public void mostraPreAttacco() {
		fadeOutTentacoloAttivo();
		// Int Range excludes its upper bound and "d2" pads to two digits. With numeroPreAttacchi =
		// 3 the clip is one of "enemy_pre_00" to "enemy_pre_02" with equal chance; with the
		// default 1 it is always "enemy_pre_00".
		myanim.Play( "enemy_pre_" + UnityEngine.Random.Range(0,numeroPreAttacchi).ToString("d2"));
	}

	/// cycling enemy energy
	public void refreshEnergy() {
		barra.material.SetFloat("_Progress", energy);
	}

	/// <summary>
	/// Stores the value only; the bar keeps its old fill until refreshEnergy, win or hit runs.
	/// </summary>
	public void setEnergy(float val) {
		energy = val;
	}

	/// Fine dell'animazione POSIZIONE ATTACCO e chiama master.preattaccoCompletato()
	public void mostraPreAttaccoCompletato() {
		//lancia la giocata vera
		master.preattaccoCompletato();
	}

	/// Mostra un tentacolo random col colore della gemma attuale
	public void mostraAttacco(int gemmaAttuale) {
		///creo un intero temp random per q\la posizione del tentacolo
		interoTemp = UnityEngine.Random.Range(0, tentas.Count);

		///Ciclo i tentacoli
		for (i = 0; i < tentas.Count; i++) {
			///Se il tento è diverso da quello "iterato allora viene spento"
			if (i == interoTemp) {
				// The glow takes the RGB of the current gem from master.gemme, so gemmaAttuale
				// must be a valid gem index. Alpha starts at 0 so that fadeIn can raise it.
				MeshRenderer tempMR = glows [i].GetComponent<MeshRenderer>();
				Color temp = tempMR.material.color;
				tempMR.material.color = new Color(master.gemme [gemmaAttuale].colore.r, master.gemme [gemmaAttuale].colore.g, master.gemme [gemmaAttuale].colore.b, 0);
				tempMR.enabled = true;

				// The tentacle keeps its own colour and only has its alpha zeroed before it is
				// enabled.
				tempMR = tentas [i].GetComponent<MeshRenderer>();
				temp = tempMR.material.color;
				tempMR.material.color = new Color(temp.r, temp.g, temp.b, 0);
				tempMR.enabled = true;

				tentacoloSuonoFadeIn.slPlay();
				StartCoroutine("fadeIn", i);
				tentas [i].Play();
				glows [i].Play();
			} else {
				// Only tentacles still playing from an earlier attack fade out; idle ones are
				// already hidden.
				if (tentas [i].isPlaying) {
					tentacoloSuonoFadeOut.slPlay();
					StartCoroutine("fadeOut", i);
				}
			}
		}


	}

	public void playAudioWin() {
		monsterAttack.slPlay(0.9f, 1.1f);	
	}

	/// Chiamata al termine dell'animazione attacco e setta energia
	public void win(float valEnergy) {
		// Unlike setEnergy, this updates the bar at once, before the win clip plays.
		energy = valEnergy;	
		barra.material.SetFloat("_Progress", energy);

		myanim.Play("enemy_win");
	}

	public void cycleTentacles() {
		for (i = 0; i < tentas.Count; i++) {
			if (tentas [i].isPlaying) {
				tentacleSwoosh.slPlay(0.9f, 1.1f);
				tentas [i].SendMessage("showIn");
			}
		}
	}

	/// Mi hanno sfiorato
	public void winEnd() {
		master.hitPlayer ();
	}

	/// Richiamo l'attacco di Master
	public void reAttack() {
		master.attackAgain ();
	}

	public void playRoar(float volume) {
		monsterRoar.slPlay(0.85f, 1.25f, volume);
	}

	#region Hit

	/// Imposto l'energia corrente
	public void hit(float valEnergy) {
		// Severity picks the sound. With energy 0.8 the first bark plays, with 0.2 the second, and
		// at 0 or below the third, so enemyHit needs at least three entries. The clip uses the
		// same cut at 0: enemy_lose while energy remains, enemy_death otherwise.
		energy = valEnergy;	
		if (energy > 0.4f) {
			enemyHit[0].slPlay(0.9f, 1.1f);
		} else if (energy > 0) {
			enemyHit[1].slPlay(0.9f, 1.1f);
		} else {
			enemyHit[2].slPlay(0.9f, 1.1f);
		}

		if (energy > 0) {
			myanim.Play ("enemy_lose");
		} else {
			myanim.Play ("enemy_death");
		}

		StartCoroutine("showColpito");
	}

	/// Visuale del colpo ricevuto
	private IEnumerator showColpito() {
		// Imposto l'energia della barra del mostro
		barra.material.SetFloat("_Progress", energy);

		// The colour of the hit sprite is kept and only its alpha is driven, from opaque to
		// transparent.
		Color col = colpito.color;
		Color colA = new Color(col.r, col.g, col.b, 1f);
		Color colB = new Color(colA.r, colA.g, colA.b, 0f);

		colpito.color = colA;
		colpito.enabled = true;

		// vis grows by four times the frame time, so the flash lasts about a quarter second at any
		// frame rate.
		for (float vis = 0; vis <= 1; vis += Time.deltaTime*4) {
			colpito.color = Color.Lerp(colA, colB, vis);
			yield return new WaitForEndOfFrame();
		}

		colpito.color = colB;
		colpito.enabled = false;
		StopCoroutine("showColpito");
	}

	/// Sono stato colpito da un giocatore
	public void hitEnd() {
		// Only the first playing tentacle fades out; the loop stops there.
		for (i = 0; i < tentas.Count; i++) {
			if (tentas [i].isPlaying) {
				StartCoroutine("fadeOut", i);
				break;
			}
		}
	}

	#endregion

	/// Colpo finale da caduta
	public void morteEnd() {
		// The master is notified before this object deactivates itself, which also ends its
		// running coroutines.
		master.gameCompleto ();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Fades only the glow of the first playing tentacle; the tentacle itself stays visible and
	/// playing in its own colour.
	/// </summary>
	public void fadeToWhite() {
		for (i = 0; i < tentas.Count; i++) {
			if (tentas [i].isPlaying) {
				tentacoloSuonoChange.slPlay();
				StartCoroutine("fadeWhite", i);
				break;
			}
		}
	}

	#region Internal

	/// Coroutine per fare fadeAlpha da 0 a 1 di glow e tentacolo
	private IEnumerator fadeIn(int indice) {
		MeshRenderer tempMRGlow = glows [indice].GetComponent<MeshRenderer>();
		Material matGlow = tempMRGlow.material;
		Color tempGlow = matGlow.color;

		MeshRenderer tempMRTent = tentas [indice].GetComponent<MeshRenderer>();
		Material matTent = tempMRTent.material;
		Color tempTent = matTent.color;

		// With velTentaFadeIn = 4 the fade takes about 0.25 s. The last step can leave alpha just
		// under 1, so both alphas are set to exactly 1 after the loop.
		for (float alpha = 0; alpha <= 1; alpha += Time.deltaTime*velTentaFadeIn) {
			matGlow.color = new Color(tempGlow.r, tempGlow.g, tempGlow.b, Mathf.Lerp(0f, 1f, alpha));
			matTent.color = new Color(tempTent.r, tempTent.g, tempTent.b, Mathf.Lerp(0f, 1f, alpha));
			yield return new WaitForEndOfFrame();
		}

		matGlow.color = new Color(tempGlow.r, tempGlow.g, tempGlow.b, 1f);
		matTent.color = new Color(tempTent.r, tempTent.g, tempTent.b, 1f);
			
		StopCoroutine("fadeIn");
	}

	/// Coroutine per fare fadeAlpha da 1 a 0 e alla fine spegne glow e tentacolo
	private IEnumerator fadeOut(int indice) {
		MeshRenderer tempMRGlow = glows [indice].GetComponent<MeshRenderer>();
		Color tempGlow = tempMRGlow.material.color;
		// Fading starts from the current alpha, so a tentacle cut off mid fade-in fades out
		// smoothly from there.
		float alphaGlow = tempGlow.a;

		MeshRenderer tempMRTent = tentas [indice].GetComponent<MeshRenderer>();
		Color tempTent = tempMRTent.material.color;
		float alphaTent = tempTent.a;

		for (float alpha = 0; alpha <= 1; alpha += Time.deltaTime*velTentaFadeOut) {
			// The glow's lerp factor is multiplied by 4 and clamped by Mathf.Lerp, so the glow
			// reaches 0 after a quarter of the tentacle's fade: with velTentaFadeOut = 4, about
			// 0.06 s against 0.25 s.
			tempMRGlow.material.color = new Color(tempGlow.r, tempGlow.g, tempGlow.b, Mathf.Lerp(alphaGlow, 0f, alpha * 4));
			tempMRTent.material.color = new Color(tempTent.r, tempTent.g, tempTent.b, Mathf.Lerp(alphaTent, 0f, alpha));
			yield return new WaitForEndOfFrame();
		}

		tempMRGlow.material.color = new Color(tempGlow.r, tempGlow.g, tempGlow.b, 0f);
		tempMRTent.material.color = new Color(tempTent.r, tempTent.g, tempTent.b, 0f);
		// Animations stop and renderers hide only once the tentacle is fully transparent. After
		// that the isPlaying checks no longer treat it as active, and its object receives showOut.
		tentas [indice].Stop();
		glows [indice].Stop();
		tempMRGlow.enabled = false;
		tempMRTent.enabled = false;
		tempMRTent.gameObject.SendMessage("showOut");
		StopCoroutine("fadeOut");
	}

	/// Coroutine per fare fadeAlpha da 1 a 0
	private IEnumerator fadeWhite(int indice) {
		MeshRenderer tempMR = glows [indice].GetComponent<MeshRenderer>();

		Color temp = tempMR.material.color;
		float alphaTemp = temp.a;

		for (float alpha = 0; alpha <= 1; alpha += Time.deltaTime * velTentaFadeToWhite) {
			tempMR.material.color = new Color(temp.r, temp.g, temp.b, Mathf.Lerp(alphaTemp, 0f, alpha));
			yield return new WaitForEndOfFrame();
		}
		tempMR.material.color = new Color(temp.r, temp.g, temp.b, 0f);
		glows [indice].Stop();
		tempMR.enabled = false;

		StopCoroutine("fadeWhite");
	}

	/// Reset a inizio gioco
	private void minigameEnabled() {
		spegniTentacoli ();
		colpito.enabled = false;
		barra.enabled = true;
		energy = 1;
		barra.sortingOrder = barraOrder;
		barra.material.SetFloat("_Progress", energy);
	}

	/// Reset a fine gioco
	private void minigameDisabled() {
		spegniTentacoli ();
		colpito.enabled = false;
		energy = 1;
		barra.enabled = false;
	}

	/// Reset a fine gioco
	private void minigameCompleted() {
		spegniTentacoli ();
		colpito.enabled = false;
		barra.enabled = false;

		myanim.Stop();
		CancelInvoke ();
		StopAllCoroutines();
	}

	/// <summary>
	/// Spengo i tentacoli
	/// </summary>
	public void spegniTentacoli() {
		// Stops and hides every tentacle and glow at once, with no fade.
		tentas.ForEach(item => {
			item.Stop();
			item.GetComponent<MeshRenderer>().enabled = false;
		});

		glows.ForEach (item => {
			item.Stop();
			item.GetComponent<MeshRenderer>().enabled = false;
		});

	}

	/// Fade da Attacco a PreAttacco
	private void fadeOutTentacoloAttivo() {
		for (i = 0; i < tentas.Count; i++) {
			if (tentas [i].isPlaying) {
				StartCoroutine("fadeOut", i);
				break;
			}
		}
	}

	#endregion
}
