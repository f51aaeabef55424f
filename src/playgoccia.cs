/*
 * Exposes playSound, which calls slPlay on gocciaSound with 0.8 and 1.1.
 */
using UnityEngine;

public class playgoccia : MonoBehaviour {
	public AudioSource gocciaSound;
	
	public void playSound() {
		gocciaSound.slPlay(0.8f, 1.1f);
	}
}
