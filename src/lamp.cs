using UnityEngine;

public class lamp: MonoBehaviour {
	public Light luce;
	public float val;
	private Transform trn;
	private float pern;
	// Use this for initialization
	void Start () {
		trn = transform;
	}
	
	// Update is called once per frame
	void Update () {
		// Noise of roughly 0 to 1 keeps intensity between about 0.5 and 1.
		luce.intensity = 1.0f - (Mathf.PerlinNoise(Time.time*3.0f,Time.time*3.0f)*0.5f);
		
		// x eases between -0.1 and 0.25, 0.8 s each way.
		trn.localPosition = new Vector3(Mathf.SmoothStep(-0.1f,0.25f,Mathf.PingPong(Time.time*1.25f,1.0f)),trn.localPosition.y,trn.localPosition.z);
	}
}
