/*
 * Fades this sprite, which starts opaque, each time fade() is called, changing alpha by 2 per
 * second, so one full fade takes about half a second.
 */
using UnityEngine;

public class faderb : MonoBehaviour {
	
	Color colore;
	SpriteRenderer rende;
	float val;
	float sens;
	bool goFade;
	
	void Awake ()
	{
		rende = GetComponent<SpriteRenderer> ();
		rende.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		goFade = false;
		sens = -1;
		val = 1;
	}
	
	
	
	void Update ()
	{
		if (goFade == true) {
			
			val += Time.deltaTime * sens * 2;
			val = Mathf.Clamp(val, 0.0f, 1.0f);
			rende.color = new Color (1.0f, 1.0f, 1.0f, val);

			if (val == 0 || val == 1) {
				goFade = false;
				// Reversing here means the next fade() call goes back the other way.
				sens = sens * -1;
			}
		}
	}
	
	public void fade ()
	{
		goFade = true;
		
	}
}
