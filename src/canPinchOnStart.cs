using UnityEngine;

/// <summary>
/// Re-enables pinch when this scene starts.
/// </summary>
public class canPinchOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		sC.noPinch = false;
	}
}
