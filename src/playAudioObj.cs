/*
 * Exposes a method that plays soundObject through slPlay.
 */
using UnityEngine;

public class playAudioObj : MonoBehaviour {
	
	public AudioSource soundObject;
	
	public void playSoundObj() {
		soundObject.slPlay();
	}
}
