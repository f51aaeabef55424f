/*
 * The jump button of a map panel shows a default picture and label until a scene is chosen. It
 * then animates a copy of the chosen scene's picture from the pressed element's position and, when
 * that move ends, takes over the picture and its translated description. Pressing it asks the game
 * controller to travel to the scene named by its current background sprite.
 */
using UnityEngine;

using System.Timers;

public class mapButton : MonoBehaviour {

	dfLabel label;
	dfButton button;
	dfSprite sprite;

	dfTweenVector2 spriteSize;
	dfTweenVector3 spritePos;
	dfTweenFloat spriteFade;

	string nomeSprite;
	string nomeSpriteDefault;
	string descrizione;
	string descrizioneDefault;
	
	void Awake(){
		button = GetComponent<dfButton>();
		dfSprite[] lista = GetComponentsInChildren<dfSprite>();

		foreach(dfSprite obj in lista){
			if(obj.name == "transito"){
				sprite = obj;
				break;
			}
		}
		lista = null;

		// The moving sprite starts invisible; Awake expects a child sprite named transito that
		// carries the three tween components.
		sprite.Opacity = 0.0f;
		spriteSize = sprite.GetComponent<dfTweenVector2>();
		spritePos = sprite.GetComponent<dfTweenVector3>();
		spritePos.TweenCompleted += OnTranslateEnd;
		spriteFade = sprite.GetComponent<dfTweenFloat>();

		button.Click += OnButtonPressed;
		label = GetComponentInChildren<dfLabel>();
	}

	void OnDestroy(){
		if(button != null){
			button.Click -= OnButtonPressed;
		}
		if(spritePos != null){
			spritePos.TweenCompleted -= OnTranslateEnd;
		}
	}

	
	public void setDefaults(string picname, string labeltext){
		nomeSpriteDefault = picname;
		descrizioneDefault = babel.trd(labeltext);
	}
	
	public void setPicDefault(){
		button.BackgroundSprite = nomeSpriteDefault;
		label.Text = descrizioneDefault;
		sprite.SpriteName = nomeSpriteDefault;
		sprite.Opacity = 0.0f;
	}
	
	public void setPic(string picname, string labeltext, Vector3 thePos){
		nomeSprite = picname;
		descrizione = babel.trd(labeltext);
		
		//inizio tratto trucco
		sprite.Opacity = 0.0f;
		sprite.SpriteName = nomeSprite;
		
		// The start point is the element's position relative to this button, shifted by 128 on
		// both axes, with y negated: an element at (300,200) and a button at (100,50) give
		// (72,-22).
		spritePos.StartValue = new Vector2(thePos.x-button.RelativePosition.x-128,(thePos.y-button.RelativePosition.y-128)*-1);
		spriteSize.Play();
		spritePos.Play();
		//fine tratto trucco
		
		spriteFade.Play();
		gC.gControl.appearSound.slPlay();
	}
	
	/// <summary>
	/// Runs when the position tween ends: it stops all three tweens and hides the moving sprite,
	/// because the button now shows the same picture.
	/// </summary>
	public void OnTranslateEnd(){
		spriteSize.Stop();
		spritePos.Stop();
		spriteFade.Stop();
		button.BackgroundSprite = nomeSprite;
		label.Text = descrizione;
		sprite.Opacity = 0.0f;
	}
	
	public void OnButtonPressed(dfControl control, dfMouseEventArgs mouseEvent){
		gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
		gC.gControl.fromMapToScene(button.BackgroundSprite);
	}
}
