/*
 * Sets the global sC.noPinch flag while this component is enabled and clears it when disabled.
 */
using UnityEngine;

public class noPinchOnEnable : MonoBehaviour {

	void OnEnable () {
		sC.noPinch = true;
	}

	void OnDisable () {
		sC.noPinch = false;
	}
}
