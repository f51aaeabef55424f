/*
 * Fades this sprite and the back sprite together, both starting transparent; each fade() call
 * starts a fade in the opposite direction to the last.
 */
using UnityEngine;

public class fader : MonoBehaviour {

	public SpriteRenderer back;
	Color colore;
	SpriteRenderer rende;
	float val;
	float sens;
	bool goFade;

	void Awake ()
	{
		rende = GetComponent<SpriteRenderer> ();
		rende.color = new Color (1.0f, 1.0f, 1.0f, 0);
		back.color = new Color (1.0f, 1.0f, 1.0f, 0);
		goFade = false;
		sens = -1;
	}



	void Update ()
	{
		if (goFade == true) {

			val += Time.deltaTime * sens * 3;
			val = Mathf.Clamp(val, 0.0f, 1.0f);
			rende.color = new Color (1.0f, 1.0f, 1.0f, val);
			back.color = new Color (1.0f, 1.0f, 1.0f, val);
			if (val == 0 || val == 1) {
			goFade = false;
				}
		}
	}

	public void fade ()
	{
		goFade = true;
		// Starting from -1, the first call gives +1, which fades in.
		sens = sens * -1;
	}
}
