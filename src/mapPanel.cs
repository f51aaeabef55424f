/*
 * A map panel that fades in and out with one float tween. getIn resets the jump button and fades
 * from 0 to 1, the back button fades from 1 to 0, and OnEndFade hides and disables the panel when
 * the fade ends at zero. Each mapElem press tints that element's button grey, turns the others
 * white, sends its picture to the jump button and shows the notice.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class mapPanel : MonoBehaviour {
	dfTweenFloat fadeTween;
	dfPanel panel;
	dfButton backButton;
	mapButton jumpButton;
	mapNotify padreNotify;
	List<dfButton> buttons = new List<dfButton>();

	void Awake(){
		panel = GetComponent<dfPanel>();
		fadeTween = GetComponent<dfTweenFloat>();
		jumpButton = GetComponentInChildren<mapButton>();
		padreNotify = transform.parent.GetComponent<mapNotify>();
		dfButton jumpBtn = null;
		buttons = GetComponentsInChildren<dfButton>().ToList();
		foreach(dfButton obj in buttons){
			if(obj.name == "backBtn"){
				backButton = obj;
			}else if(obj.name == "jumpBtn"){
				jumpBtn = obj;
			}
		}
		// The back and jump buttons are removed from the list, so a press recolours only scene
		// buttons.
		buttons.Remove(backButton);
		buttons.Remove(jumpBtn);
		jumpBtn = null;
		
		if(fadeTween != null){
			fadeTween.TweenCompleted += OnEndFade;
		}
		if(backButton != null){
			backButton.Click += OnBackButtonPressed;
		}
	}
	
	void OnDestroy(){
		if(fadeTween != null){
			fadeTween.TweenCompleted -= OnEndFade;
		}
		if(backButton != null){
			backButton.Click -= OnBackButtonPressed;
		}
	}

	public void OnMapElemPressed(string id, string descrScn, dfButton btn){
		gC.gControl.buttonSound.slPlay(0.9f,1.1f);
		jumpButton.setPic(id, descrScn, btn.RelativePosition);
		padreNotify.showNotify();
		buttons.ForEach(obj => {
			if(obj == btn){
				obj.Color = new Color(0.8f, 0.8f, 0.8f, 1.0f);
				obj.HoverBackgroundColor = obj.Color;
			}else{
				obj.Color = Color.white;
				obj.HoverBackgroundColor = obj.Color;
			}
		});
	}

	public void OnBackButtonPressed(dfControl control, dfMouseEventArgs mouseEvent){
		gC.gControl.buttonSound.slPlay();
		// A press during a fade plays its sound but is otherwise ignored.
		if(fadeTween.IsPlaying){return;}
		padreNotify.goZero();
		getOut();
	}

	public void OnEndFade(){
		// The same completion event fires after fading in, so the panel is hidden only when the
		// opacity has ended at zero.
		if(panel.Opacity == 0.0f){
			quickOut();
		}
	}

	public void quickOut(){
		panel.Opacity = 0.0f;
		panel.IsInteractive = false;
		panel.Hide();
		panel.Disable();
	}

	public void getOut(){
		gC.gControl.disappearSound.slPlay();
		fadeTween.StartValue = 1.0f;
		fadeTween.EndValue = 0.0f;
		fadeTween.Play();
	}

	public void getIn(){
		gC.gControl.appearSound.slPlay();
		jumpButton.setPicDefault();
		panel.Opacity = 0.0f;
		panel.Enable();
		panel.Show();
		panel.IsInteractive = true;
		fadeTween.StartValue = 0.0f;
		fadeTween.EndValue = 1.0f;
		fadeTween.Play();
	}
}
