/*
 * Passes an animation-event string, translated by babel.trd, to the dialogue display.
 */
using UnityEngine;

public class dialogueAnimEvent : MonoBehaviour {

	public void showDialogue(string txt) {
		gC.gControl.dlg.show(babel.trd(txt));
	}

}
