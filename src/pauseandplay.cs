/*
 * Exposes public methods that pause and resume music through sC.mM.
 */
using UnityEngine;

public class pauseandplay : MonoBehaviour {

	public void pausaMusica(){
		sC.mM.mPause();
	}

	public void continuaMusica(){
		sC.mM.mContinue();
	}
}
