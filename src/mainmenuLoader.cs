/*
 * Tears down a running game before going back to the preloader. It destroys the UI root, the
 * occluder, the sC, eC and suggeRandom components on the main camera, the music manager object and
 * the camera itself. It then disposes and clears the translation, hint, combiner, action and game
 * key stores, frees unused assets and loads the preloader.
 */
using UnityEngine;

public class mainmenuLoader : MonoBehaviour {
	private GameObject interfaccia;
	private GameObject occluder;
	private sC scscript;
	private eC ecscript;
	private suggeRandom suggescript;
	private musicManager mmanager;

	// Use this for initialization
	void Start () {
		interfaccia = GameObject.Find("UI Root");
		occluder = GameObject.Find("occluder");
		scscript = sC.cameraMain.GetComponent<sC>();
		ecscript = sC.cameraMain.GetComponent<eC>();
		suggescript = sC.cameraMain.GetComponent<suggeRandom>();
		mmanager = sC.mM;
		if(interfaccia != null){
			Destroy(interfaccia);
		}
		if(occluder != null){
			Destroy(occluder);
		}
		if(scscript != null){
			Destroy(scscript);
		}
		if(ecscript != null){
			Destroy(ecscript);
		}
		if(suggescript != null){
			Destroy(suggescript);
		}
		babel.Traduzione.Dispose();
		HelpManager.Hints.Dispose();
		CMB.Combiner.Dispose();
		aK.Actions.Dispose();
		UDEA.GameKeys.Dispose();
		// Setting the stores to null lets loader.Start create fresh ones in the next session.
		babel.Traduzione = null;
		HelpManager.Hints = null;
		CMB.Combiner = null;
		aK.Actions = null;
		UDEA.GameKeys = null;

		Destroy(mmanager.gameObject);


		Destroy(Camera.main.gameObject);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		Application.LoadLevel("preloader");
	}
}
