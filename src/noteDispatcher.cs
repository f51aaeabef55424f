/*
 * Runs a listen-and-repeat note game. Notes passed to esegui outside player mode are recorded in
 * gSeq and sounded, and the playback marker switches to player mode. On each finger release, the
 * pressed note is checked against the head of that sequence. Completing a sequence advances
 * playCounter, updates the level sprite, fades the idle sprite and then plays the next "seq_N"
 * animation clip. A mismatch plays a descending sweep and replays the same clip. Finger-up,
 * scene-leave and key-event handlers are subscribed only while the gameComplete key is 0, and
 * OnLeaveScene removes them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYLADOR;

public class noteDispatcher : MonoBehaviour {
	public delegate void noteDispatcherEventHandler(dt.nota source);
	public event noteDispatcherEventHandler noteEvent;

	[HideInInspector]
	public bool nomore;
	[HideInInspector]
	public bool blocco;
	[HideInInspector]
	public bool isPlayer = false;

	public string starterId;
	public int starterValue;
	public string gameComplete;
	public string tokenSkipButtonActive;
	public SpriteRenderer idleObj;
	public SpriteRenderer levelIndicator;
	public Sprite[] levelStatus;
	public AudioSource cliccketto;

	List<dt.nota> pSeq = new List<dt.nota>();

	Animation anima;
	AudioSource suono;
	bool complete;
	List<dt.nota> gSeq = new List<dt.nota>();
	dt.nota lastNote;
	int playCounter;
	int idx;
	noteReceiver lastReceiver;
	void Awake() {
		idleObj.color = new Color(1f, 1f, 1f, 0f);
		idleObj.gameObject.SetActive(false);
	}

	void Start () {
		suono = GetComponent<AudioSource>();
		anima = GetComponent<Animation>();

		playCounter = 0;
		complete = true;
		lastReceiver = null;

		if (GameKeys.Valuei(gameComplete, "value") == 0) {
			sC.cameraMain.GetComponent<FingerUpDetector>().OnFingerUp += OnFingerUp;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
		}

		// Input stays blocked until the starterId key holds starterValue; OnKeyEventHappened or
		// popUpIn can lift the block later.
		if (GameKeys.Valuei(starterId, "value") != starterValue) {
			blocco = true;
		} else blocco = false;
	}

	void showLevel(int val) {
		// Plays the click only when the sprite actually changes; val must be a valid index into
		// levelStatus.
		if (levelIndicator.sprite != levelStatus[val]) {
			cliccketto.slPlay();
		}
		levelIndicator.sprite = levelStatus[val];
	}

	public void esegui(dt.nota source) {
		if (blocco) return;
		switch (source) {
			case dt.nota.off:
				suono.SetScheduledEndTime(AudioSettings.dspTime);
				break;

			case dt.nota.playback:
				isPlayer = true;
				// pSeq becomes the same list object as gSeq, so the removals in OnFingerUp consume
				// the recorded sequence itself.
				pSeq = gSeq;
				break;

			default:
				if (!isPlayer)
					gSeq.Add(source);
				lastNote = source;
				// Each unit of the note's integer value multiplies the pitch by 1.05946: value 0
				// plays at 1.0 and value 12 at about 2.0.
				suono.pitch = Mathf.Pow(1.059460f, (int)source);
				suono.PlayScheduled(AudioSettings.dspTime);
				break;
		}

		if (noteEvent != null) {
			noteEvent(source);
		}
	}

	public void activeReceiver (noteReceiver ar) {
		lastReceiver = ar;
	}

	void OnFingerUp(FingerUpEvent e) {
		// Acts only after a receiver has registered a press through activeReceiver; clearing
		// lastReceiver at the end makes each press count once.
		if (blocco || lastReceiver == null || gC.overlayOps || sC.noInput || gC.guiOps) return;
		esegui(dt.nota.off);
		nomore = false;

		if (isPlayer && pSeq.Count > 0) {
			// Example: with A, B recorded, pressing A removes it and pressing B empties the list
			// and advances the level; pressing C instead of B triggers the error sweep.
			if (pSeq[0] == lastNote) {
				pSeq.RemoveAt(0);
				if (pSeq.Count == 0) {
					playCounter++;
					showLevel(playCounter);
					autoPlay();
				}
			} else {
				autoPlay(true);
			}
		}
		
		lastReceiver = null;
	}

	void autoPlay(bool errore = false) {
		if (errore) {			
			StartCoroutine("seqErrata");
		} else {
			StartCoroutine("attendiPausa");
		}
	}

	IEnumerator seqErrata() {
		// Sweeps indices 16 down to 0, which is 17 notes lasting at least one frame each, then
		// replays the current clip through playBack.
		idx = 16;
		while (idx >= 0) {
			if (noteEvent != null) {
				noteEvent((dt.nota)idx);
			}
			suono.pitch = Mathf.Pow(1.059460f, idx);
			suono.PlayScheduled(AudioSettings.dspTime);
			yield return new WaitForSeconds(0.01f);
			idx--;
		}
		if (noteEvent != null) {
			noteEvent(dt.nota.off);
		}
		suono.Stop();
		StopCoroutine("seqErrata");
		playBack();
	}

	IEnumerator attendiPausa () {
		idleObj.gameObject.SetActive(true);
		// Alpha rises by twice the frame time, so each fade takes about half a second at any frame
		// rate.
		for (float i=0f; i<=1f; i+=Time.deltaTime*2f) {
			idleObj.color = new Color(1f, 1f, 1f, i);
			yield return new WaitForEndOfFrame();
		}
		for (float i=1f; i>=0f; i-=Time.deltaTime*2f) {
			idleObj.color = new Color(1f, 1f, 1f, i);
			yield return new WaitForEndOfFrame();
		}
		yield return new WaitForSeconds(0.5f);
		idleObj.color = new Color(1f, 1f, 1f, 0f);
		idleObj.gameObject.SetActive(false);
		StopCoroutine("attendiPausa");
		playBack();
	}

	void playBack() {
		isPlayer = false;
		gSeq = new List<dt.nota>();
		pSeq = new List<dt.nota>();
		gSeq.Clear();
		pSeq.Clear();
		// Once playCounter reaches the clip count there is no next sequence, and the game is
		// marked complete.
		if (playCounter < anima.GetClipCount()) {
			anima.Play("seq_"+playCounter);
		} else {
			GameCompleted();
		}
	}

	public void GameCompleted() {
		// Returns early if the game is already complete, so repeated calls neither re-block nor
		// replay the click.
		if (GameKeys.Valuei(gameComplete, "value") == 1) return;
		blocco = true;
		showLevel(levelStatus.Length-1);
		GameKeys.Seti(gameComplete, 1, "value");
	}

	void letSkipButtonActive() {
		GameKeys.Seti(tokenSkipButtonActive, 1, "value");
	}

	void OnKeyEventHappened(object source, SYLADOREvent e) {
		cmlData ds = source as cmlData;
		if (ds.data_type == starterId && GameKeys.Valuei(starterId, "value") == starterValue) {
			letSkipButtonActive();
			blocco = false;
			StartCoroutine("attendiPausa");
		}
	}

	void popUpOut() {
		anima.Stop();
		suono.SetScheduledEndTime(AudioSettings.dspTime);
		if (noteEvent != null) {
			noteEvent(dt.nota.off);
		}
		blocco = true;
	}

	void popUpIn() {
		if (GameKeys.Valuei(starterId, "value") != starterValue) {
			blocco = true;
		} else {
			if (GameKeys.Valuei(gameComplete, "value") == 0) {
				letSkipButtonActive();
				blocco = false;
				StartCoroutine("attendiPausa");
			}
		}
		showLevel(playCounter);
	}

	void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<FingerUpDetector>().OnFingerUp -= OnFingerUp;
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
