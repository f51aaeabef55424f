/*
 * Shows and hides a CanvasGroup, fading over about an eighth of a second, or instantly when doFade
 * is false; autoRun hides it on Awake.
 */
using UnityEngine;
using System.Collections;

public class canvasGroupFader : MonoBehaviour {


	private CanvasGroup me;
	private float i;
	private RectTransform meT;
	public bool autoRun = true;
	public bool doFade = true;
	
	private void Awake() {
		me = GetComponent<CanvasGroup>();
		meT = GetComponent<RectTransform>();
		if (autoRun) directGo(false);
	}
	
	public void getIn() {
		meT.SetAsLastSibling();
		StopCoroutine("doGet");
		if (doFade) StartCoroutine("doGet", 1f);
		else directGo(true);
	}
	
	public void getOut() {
		StopCoroutine("doGet");
		if (doFade) StartCoroutine("doGet", 0);
		else directGo(false);
	}
	
	
	private IEnumerator doGet(float val) {
		for (i=0; i<=1; i+=Time.deltaTime * 8) {
			// Lerps from 1 - val to val, so a fade starts from the opposite extreme and not from
			// the current alpha.
			me.alpha = Mathf.Lerp(1 - val, 0 + val, i);
			yield return new WaitForEndOfFrame();
		}
		me.alpha = val;
		// Input is enabled only once a fade in completes.
		me.interactable = me.blocksRaycasts = (val == 1);
		StopCoroutine("doGet");
	}
	
	private void directGo(bool val) {
		me.alpha = val?1:0;
		me.blocksRaycasts = me.interactable = val;
	}
}
