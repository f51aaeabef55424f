/*
 * Shows a translated map notice as a label that fades from full to zero opacity each time
 * showNotify is called, and goZero cuts it off. The text is first set after the first loaded level
 * other than loader.
 */
using UnityEngine;

public class mapNotify : MonoBehaviour {
	public GameObject notificaObj;
	dfLabel testo;
	dfTweenFloat fade;
	bool caricato;
	
	void Awake(){
		testo = notificaObj.GetComponent<dfLabel>();
		fade = notificaObj.GetComponent<dfTweenFloat>();
		caricato = false;
		testo.Opacity = 0.0f;
	}

	void OnLevelWasLoaded(){
		if(caricato){return;}
		if(Application.loadedLevelName != "loader"){
			caricato = true;
			testo.Text = babel.trd("l002040");
		}
	}

	public void showNotify(){
		if(fade.IsPlaying){fade.Stop();}
		testo.Text = babel.trd("l002040");
		fade.StartValue = 1f;
		fade.EndValue = 0f;
		fade.Play();
	}
	
	public void goZero(){
		if(fade.IsPlaying){fade.Stop();}
		testo.Opacity = 0f;
	}
}
