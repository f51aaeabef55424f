using UnityEngine;

/// <summary>
/// Logs once on start to show the object is active in the scene.
/// </summary>
public class _debugMe : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Debug.Log ("_debugMe attivo");
	}
	
	// Update is called once per frame
	void LateUpdate () {
	
	}
}
