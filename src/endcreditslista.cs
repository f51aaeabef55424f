/*
 * Runs an end-credits sequence. doCredits starts the music and the scroll animation and waits for
 * a tap. After the tap, both sprites fade out over about half a second while the music fades, then
 * resetThirdPart is sent up the hierarchy.
 */
using UnityEngine;
using System.Collections;

public class endcreditslista : MonoBehaviour {

	public SpriteRenderer sprito;
	public Animation scroll;

	public AudioSource musica;
	public SpriteRenderer spritolista;

	bool nomore;
	bool notGo;

	// Use this for initialization
	void Awake () {
		nomore = false;
	}

	private void OnTap(TapGesture gesture) {
		Camera.main.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		spriteListFadeOut();
	}

	void doCredits(float vol) {

		Camera.main.GetComponent<TapRecognizer>().OnGesture += OnTap;

		nomore = false;

		musica.volume = vol;

		musica.Play();
		scroll.Play();
	}
	
	public void spriteFadeOut() {
		StartCoroutine("doSpriteFadeOut");
	}
	IEnumerator doSpriteFadeOut() {
		float i = 0;

		while ( i <= 1 ) {
			sprito.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, i));

			yield return new WaitForEndOfFrame();

			i += Time.deltaTime * 2;
		}
		sprito.color = new Color(1, 1, 1, 0);
		
		StopCoroutine("doSpriteFadeOut");
	}

	public void spriteListFadeOut() {

		// nomore makes the fade run only once, even if a tap and another caller both request it.
		if (nomore )
			return;

		Camera.main.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		
		nomore = true;

		if (sprito.color.a > 0)
			spriteFadeOut();

		StartCoroutine("doSpriteListFadeOut");
	}

	IEnumerator doSpriteListFadeOut() {
		float i = 0;
		// The starting volume is captured so the music fades from whatever level doCredits set.
		float musv = musica.volume;

        
		while ( i <= 1 ) {
			spritolista.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, i));
			musica.volume = Mathf.Lerp(musv, 0, i);
			
			yield return new WaitForEndOfFrame();
			
			i += Time.deltaTime * 2;
		}
		spritolista.color = new Color(1, 1, 1, 0);
		musica.volume = 0;
		scroll.Stop();
		musica.Stop();

		gameObject.SendMessageUpwards("resetThirdPart");

		StopCoroutine("doSpriteListFadeOut");
	}
	
}
