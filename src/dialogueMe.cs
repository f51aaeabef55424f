/*
 * Fades a label out and swaps in the new text when the tween ends, then fades back in if that text
 * is not empty.
 */
using UnityEngine;

public class dialogueMe : MonoBehaviour {

	private dfTweenFloat fada;
	private dfLabel me;
	private string testo;

	// Use this for initialization
	void Start () {
		me = GetComponent<dfLabel>();
		fada = GetComponent<dfTweenFloat>();
		fada.TweenCompleted += fadaend;

		me.Opacity = 0f;
		me.Text = string.Empty;
	}

	private void fadaend() {
		me.Text = testo;
		// The opacity test stops the end of a fade-in from starting another fade.
		if (me.Opacity == 0f && testo != string.Empty) {
			fada.StartValue = 0f;
			fada.EndValue = 1f; 
			fada.Play();
		}
	}

	public void show(string txt) {
		testo = txt;
		fada.StartValue = 1f;
		fada.EndValue = 0f; 
		fada.Play();
	}

}
