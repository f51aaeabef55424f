/*
 * Toggles the enabled state of the sourceAudio on this object once the game key token equals
 * valAtteso. If the key already matches at Start it toggles at once; otherwise it listens for key
 * events and toggles on the first matching one, then unsubscribes. Leaving the scene also drops
 * both subscriptions, so no toggle happens after a scene change.
 */
using UnityEngine;
using SYLADOR;

public class sourceAudioEvent : MonoBehaviour
{
	public string token;
	public int valAtteso;
	private sourceAudio sorgente;

	void Start ()
	{
		sorgente = GetComponent<sourceAudio> ();
		if (GameKeys.Valuei (token) == valAtteso) {
			// Toggles rather than sets, so the result depends on whether the component started
			// enabled.
			sorgente.enabled = !sorgente.enabled;
		} else {
			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}

	public void OnKeyEventHappened (object source, SYLADOREvent e)
	{
		cmlData d = source as cmlData;
		if (d.data_type == token &&
			d.Int ("value") == valAtteso) {
			sorgente.enabled = !sorgente.enabled;
			CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
			gC.gControl.AbbandonaScena -= OnLeaveScene;
		}
	}

	//reagisco ad un cambio di scena
	public void OnLeaveScene (object source, SYLADOREvent e)
	{
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
