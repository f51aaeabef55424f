/*
 * Loads the scene named by the stored "vuotadest" value a quarter second after start.
 */
using UnityEngine;
using SYLADOR;


public class loadavuoto : MonoBehaviour {

	// Use this for initialization
	
	private void Start () {
		// Nothing loads when the value is empty.
		if(GameKeys.Value("vuotadest", "value")!=string.Empty)
			Invoke("carica",0.25f);
	}

	private void carica(){
		Application.LoadLevel(GameKeys.Value("vuotadest", "value"));	
	}
}
