/*
 * Pauses music whenever a level loads. On leaving the scene it calls mGetin with musicaDiversa
 * when both tokens hold their set values, otherwise mContinue, and then unsubscribes.
 */
using UnityEngine;
using slCommon;

public class chiesaGiorno : MonoBehaviour {

	public string token1;
	public string token2;
	public int val1;
	public int val2;
	public int musicaDiversa;
	
	// Use this for initialization
	void Start () {
		gC.gControl.AbbandonaScena += OnLeaveScene;
	}
	
	public void OnLevelWasLoaded() {
		sC.mM.mPause();
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e) {
		if (SYLADOR.GameKeys.Valuei(token1, "value") == val1 && SYLADOR.GameKeys.Valuei(token2, "value") == val2) {
			sC.mM.mGetin(musicaDiversa, false);
		} else {
			sC.mM.mContinue();
		}
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
