/*
 * Caches the object's Animation component each time it is enabled; disabling does nothing.
 */
using UnityEngine;

public class animationJumper : MonoBehaviour {

    private  Animation anima;

	// Use this for initialization
	public void OnEnable () {
        anima = GetComponent<Animation>();       
    }
	
	public void OnDisable () {
    }
}
