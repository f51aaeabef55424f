/*
 * Each frame, writes 1 - _Alpha to the shared material, so edits or animation of the field show at
 * once; the other shader values are set only in Awake.
 */
using UnityEngine;

public class ghostFXupdate : MonoBehaviour {
	private Material mate;
	[Range (0, 1.0f)]
	public float _Alpha = 1.0f;
	[Range (0, 4.0f)]
	public float Heat = 1.0f;
	[Range (0, 4.0f)]
	public float Speed = 1.0f;
	public float microSpeed = 8f, microWaves = 25f, microScale = 0.009f, microShift = 0.005f;

	void Awake(){
		mate = renderer.sharedMaterial;
		mate.SetFloat("_Alpha", 1 - _Alpha);
		mate.SetFloat("_Distortion", Heat);
		mate.SetFloat("_Speed", Speed);
		mate.SetFloat("_Over", 0);
	}

	void Update(){
		mate.SetFloat("_Alpha", 1 - _Alpha);
	}
}
