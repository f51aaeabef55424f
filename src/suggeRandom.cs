/*
 * Calls gC.gControl.randomPersistent each time durata seconds pass without a finger touch. The
 * period comes from the data field "suggetempo_" followed by the data's "value" string. The timer
 * is frozen in the listed loader and menu scenes and when the period is not positive; any touch
 * restarts the count.
 */
using UnityEngine;

public class suggeRandom : MonoBehaviour {

	private float tempo;
	private float durata;
	private float newDurata;
	private bool freeze;

	void Start(){
		// Stays frozen until a scene load or reSetDifficulty supplies a positive period outside
		// the excluded scenes.
		freeze = true;
	}

	public void setup (cmlData dato) {
		newDurata = dato.Float ("suggetempo_" + dato.String("value"));
		// The touch listener attached here is removed in OnDestroy.
		durata = newDurata;
		GetComponent<FingerDownDetector> ().OnFingerDown += OnFingerDown;
	}

	public void reSetDifficulty (cmlData dato) {
		newDurata = dato.Float ("suggetempo_" + dato.String("value"));
		string lvlName = Application.loadedLevelName;
		freeze = true;
		// Applied at once, unlike Update, which takes newDurata only after each firing.
		durata = newDurata;
		tempo = Time.time;
		if (lvlName == "zero" ||
			lvlName == "preloader" ||
			lvlName == "loader" ||
			lvlName == "tunnel" ||
			lvlName == "testa" ||
			lvlName == "coda" ||
			lvlName == "vuota" ||
			lvlName == "loadmain")
			return;
		// A zero or negative period keeps the timer frozen.
		if (durata > 0) {
			freeze = false;
		}
	}


	void OnLevelWasLoaded () {
		string lvlName = Application.loadedLevelName;
		freeze = true;
		if (lvlName == "zero" ||
			lvlName == "preloader" ||
			lvlName == "loader" ||
			lvlName == "tunnel" ||
			lvlName == "testa" ||
			lvlName == "coda" ||
			lvlName == "vuota" ||
			lvlName == "loadmain")
			return;
		if (durata > 0) {
			tempo = Time.time;
			freeze = false;
		}
	}

	void Update () {
		if (freeze)
			return;
		// Example: durata 30 with a touch at t=20 moves tempo to 20, so the call happens at t=50.
		if (Time.time - tempo >= durata) {
			gC.gControl.randomPersistent ();
			//mi tocca passargli ogni volta l'occorrenza perchè potrebbero essere cambiate 
			durata = newDurata;
			tempo = Time.time;
			// A negative period set meanwhile stops further calls after this one.
			if (durata < 0) {
				freeze = true;
			}
		}
	}

	public void OnFingerDown (FingerDownEvent e)
	{
		tempo = Time.time;
	}

	void OnDestroy(){
		GetComponent<FingerDownDetector> ().OnFingerDown -= OnFingerDown;
	}
}
