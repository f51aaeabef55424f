/*
 * Fades an optional sprite and label in or out together over about a second, and status reports
 * whether the last finished fade ended fully visible. setOn makes both visible at zero opacity,
 * sets the label text through babel.trd and fades to 1. setOff and clicks fade to 0 and then hide
 * and deactivate both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class autoLabel : MonoBehaviour {

	[HideInInspector]
	public bool status;
	public dfLabel label;
	public dfSprite pic;
	public string testo = string.Empty;
	public string testoHard = string.Empty;

	private float idx;
	
	void Awake() {
		status = false;
	}
	
	private void cliccato(dfControl control, dfMouseEventArgs mouseEvent) {
		setOff();
	}
	
	public void setOff() {
		// Unity cannot start a coroutine on an inactive object, so setOff does nothing while this
		// object is inactive.
		if (gameObject.activeInHierarchy) {
			StopCoroutine("doFade");
			StartCoroutine("doFade", 0);
		}
	}
	
	public void setOn(bool alternativa = false) {
		if (pic != null) {
			pic.gameObject.SetActive(true);
			pic.enabled = true;
			pic.Opacity = 0;
			pic.IsVisible = true;
		}
		
		if (label != null) {
			label.gameObject.SetActive(true);
			if (alternativa) {
				label.Text = babel.trd(testoHard);
			} else {
				label.Text = babel.trd(testo);
			}
			
			label.enabled = true;
			label.Opacity = 0;
			label.IsVisible = true;
		}
		StopCoroutine("doFade");
		StartCoroutine("doFade", 1f);
	}
	
	private IEnumerator doFade(float dest) {
		// Starting from the current opacities lets a fade that interrupts another continue from
		// where it stopped instead of jumping.
		float startPic = 0f;
		float startLabel = 0f;
		
		if (pic != null) {
			startPic = pic.Opacity;
		}
			
		if (label != null) {
			startLabel = label.Opacity;
		}
		idx = 0;
		
		while (idx <= 1) {
			if (pic != null) {
				pic.Opacity = Mathf.Lerp(startPic, dest, idx);
			}
			if (label != null) {
				label.Opacity = Mathf.Lerp(startLabel, dest, idx);
			}
			yield return new WaitForEndOfFrame();
			idx+=Time.deltaTime;
		}
		
		if (pic != null) {
			pic.Opacity = dest;
		}
		if (label != null) {
			label.Opacity = dest;
		}
			
		if (dest == 1) {
			status = true;
		} else {
			if (pic != null) {
				pic.enabled = false;
				pic.IsVisible = false;
				pic.gameObject.SetActive(false);
			}
			if (label != null) {
				label.enabled = false;
				label.IsVisible = false;
				label.gameObject.SetActive(false);
			}
			status = false;
		}
		StopCoroutine("doFade");
	}
}
