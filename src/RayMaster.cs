/*
 * Holds the key names and expected value that RayTap reads from its parent.
 */
using UnityEngine;

public class RayMaster : MonoBehaviour {
	public string token;
	public string tokenCheck;
	public int tokenCheckValue;

	void Start () {
	
	}

}
