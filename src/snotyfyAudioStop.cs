/*
 * Forwards a call to stop the text box's voice audio on gC.gControl.ttx.
 */
using UnityEngine;

public class snotyfyAudioStop : MonoBehaviour
{
	public void stopAudioSnotify ()
	{
		gC.gControl.ttx.stoppaAudio ();
	}
}
