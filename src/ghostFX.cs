/*
 * Drives a material's _Alpha, _Distortion, _Speed and _Over values from component settings, with
 * helpers for alpha, sorting order, uniform scale and a fading flash. It writes to sharedMaterial,
 * so every renderer using that material changes together.
 */
using UnityEngine;
using System.Collections;

public class ghostFX : MonoBehaviour {
	[HideInInspector]
	public float maxScale;
	private Transform trn;
	public string id;
	[Range (0, 1.0f)]
	public float _Alpha = 1.0f;
	[Range (0, 4.0f)]
	public float Heat = 1.0f;
	[Range (0, 4.0f)]
	public float Speed = 1.0f;
	private int sortOrder;

	void Awake(){
		trn = transform;
		maxScale = trn.localScale.x;
		// _Alpha is stored inverted: setAlpha(0.3) writes 0.7 and getFloat turns it back into 0.3.
		renderer.sharedMaterial.SetFloat("_Alpha", 1 - _Alpha);
		renderer.sharedMaterial.SetFloat("_Distortion", Heat);
		renderer.sharedMaterial.SetFloat("_Speed", Speed);
		renderer.sharedMaterial.SetFloat("_Over", 0);
		sortOrder = renderer.sortingOrder;
	}

	public void setAlpha(float val, int ord = -999){
		renderer.sharedMaterial.SetFloat("_Alpha", 1 - val);
		// -999 restores the sortingOrder read in Awake.
		renderer.sortingOrder = ord == -999? sortOrder: ord;
	}

	public float getFloat(){
		return 1 - renderer.sharedMaterial.GetFloat("_Alpha");
	}

	public void locScale(float val){
		trn.localScale = Vector3.one * val;
	}

	public void Flash(float val = 1){
		StartCoroutine("doFlash", val);
	}

	IEnumerator doFlash(float speed){
		float k = 0;
		while (k <= 1){
			renderer.sharedMaterial.SetFloat("_Over", Mathf.Lerp (1, 0, k));
			yield return new WaitForEndOfFrame ();
			// k grows per frame by fixedDeltaTime times speed, so at 0.02 and speed 1 the fade
			// lasts about 50 frames.
			k += Time.fixedDeltaTime * speed;
		}
		renderer.sharedMaterial.SetFloat("_Over", 0);
		StopCoroutine("doFlash");
	}

}
