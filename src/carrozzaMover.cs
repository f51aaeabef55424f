/*
 * Rocks this object with random tilts and vertical punches until the tokenControllo key turns 1.
 * ruota starts a random Z rotation, punching on local Y at chance scossettaProbab, and
 * ripetiRuota, called when each rotation ends, loops back to ruota. Once the key event reports the
 * token at 1, the next ripetiRuota straightens the object over a quarter of durataScossone, gives
 * one last punch and cancels its tweens.
 */
using UnityEngine;
using System.Collections.Generic;using slCommon;

public class carrozzaMover : MonoBehaviour {

	public Vector2 rotazioneRandomMinMax = new Vector2 (-2f, 2f);
	public Vector2 tempoRotazioneRandomMinMax = new Vector2 (0.25f, 1f);
	public float scossoneYMin = -0.01f;
	public float durataScossone = 1f;
	public float scossettaYMin = -0.01f;
	public float scossettaProbab = 1f;
	public float durataScossetta = 1f;
	public string tokenControllo = string.Empty;
	private GameObject me;
	private bool tokenSbloccato;

	void Start() {
		me = gameObject;
		// If the token is already 1, nothing subscribes and the object never moves.
		if (SYLADOR.GameKeys.Valuei(tokenControllo, "value") == 0) {
			CMLGameKeys.OnKeyEvent += OnKeyEventHappened;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			tokenSbloccato = false;
			ruota();
		}
	}
	
	private void ripetiRuota() {
		if (tokenSbloccato) {
			clearTweens();
			LeanTween.rotateZ(me, 0, durataScossone * 0.25f);
			LeanTween.moveLocalY(me, scossoneYMin, durataScossone).setEase(LeanTweenType.punch).setOnComplete(clearTweens);
		} else {
			ruota();
		}
	}
	
	private void ruota() {
		// Range(0, 1) never exceeds 1, so the default scossettaProbab of 1 punches on every swing.
		if (Random.Range(0f, 1f) <= scossettaProbab) {
			LeanTween.moveLocalY(me, scossettaYMin, durataScossetta).setEase(LeanTweenType.punch);
		}
		LeanTween.rotateZ(me, Random.Range(rotazioneRandomMinMax.x, rotazioneRandomMinMax.y), Random.Range(tempoRotazioneRandomMinMax.x, tempoRotazioneRandomMinMax.y)).setEase(LeanTweenType.easeInOutBounce).setOnComplete(ripetiRuota);
	}
	
	private void clearTweens() {
		LeanTween.cancel(me);
	}

	public void OnKeyEventHappened(object source, SYLADOREvent e) {
		cmlData dato = source as cmlData;
		if (dato.data_type == tokenControllo && dato.Int("value") == 1) {
			tokenSbloccato = true;
			CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
			gC.gControl.AbbandonaScena -= OnLeaveScene;
		}
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e) {
		CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
