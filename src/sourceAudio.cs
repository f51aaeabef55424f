/*
 * Plays all AudioSources on this object together at their authored mix volumes. The volumes read
 * in Awake become the base that setVol scales. In level indices 0, 1 and 12 enabling plays at
 * once; elsewhere, with autoPlay on, it polls every 0.05 s until sC.started is set. Disabling
 * cancels the polling and stops every source.
 */
using UnityEngine;

public class sourceAudio : MonoBehaviour {

	private AudioSource[] me;
	private float[] mixVolumes;
	private int idx;
	private int loadedLevel;
	private bool canEnable;
	public bool autoPlay = false;
	private bool noMore;

	void Awake(){
		me = GetComponents<AudioSource> ();
		mixVolumes  = new float[me.Length];
		idx = 0;
		while (idx < me.Length) {
			mixVolumes [idx] = me [idx].volume;
			idx ++;
		}
		canEnable = true;
		noMore = false;
		// Captured once, so the level index is the one active when this object woke.
		loadedLevel = Application.loadedLevel;
	}

	void OnEnable(){
		if (loadedLevel <= 1 || loadedLevel == 12)
			doPlay ();
		else {
			// canEnable keeps repeated enables from starting a second polling loop; OnDisable sets
			// it back.
			if (canEnable && autoPlay){
				canEnable = false;
				InvokeRepeating ("checkEnabled", 0.05f, 0.05f);
			}
		}
	}

	void checkEnabled(){
		if (noMore)
			return;
		if (!sC.started)
			return;
		CancelInvoke ();
		noMore = true;
		if (gameObject.activeInHierarchy)
			doPlay ();
		else
			noMore = false;
	}

	void OnDisable(){
		CancelInvoke ();
		canEnable = true;
		noMore = false;
		doStop ();
	}

	void doPlay(){
		idx = 0;
		while (idx < me.Length) {
			me[idx].slPlay(mixVolumes[idx]);
			idx++;
		}
	}

	void doStop(){
		idx = 0;
		while (idx < me.Length) {
			me [idx].slStop ();
			idx++;
		}
	}

	public void setVol (float vol)
	{
		idx = 0;
		while (idx < me.Length) {
			// Scales from the authored volume, not the current one: mix 0.8 with vol 0.5 gives
			// 0.4, and calling again with 1 restores 0.8.
			me [idx].volume = mixVolumes [idx] * vol;
			idx ++;
		}
	}
}
