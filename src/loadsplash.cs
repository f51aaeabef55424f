/*
 * On Android, waits for the main expansion (OBB) file, starting its download when it is missing,
 * and then loads the preloader scene; without external storage it only logs a message and stays on
 * this scene.
 */
using UnityEngine;
using System.Collections;

public class loadsplash : MonoBehaviour {

	string expPath;
	bool downloadStarted;
	string nextScene = "preloader";

	void Start(){
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if(expPath != null){
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
			if(mainPath != null){
				StartCoroutine(loadLevel());
			}else{
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(loadLevel());
			}
		}else{
			Debug.Log("External storage is not available!");
		}
	}

	protected IEnumerator loadLevel(){
		string mainPath;
		// Polls every half second and loads the next scene only once a main OBB path is found.
		do {
			yield return new WaitForSeconds(0.5f);
			mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
		} while (mainPath == null);
		Application.LoadLevel(nextScene);
	}
}
