/*
 * Logs the name of the tapped object, or the screen position when no object was hit.
 */
using UnityEngine;

public class taptest : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnTap (TapGesture gesture)
	{
		if (gesture.Selection)
			Debug.Log ("Tapped object: " + gesture.Selection.name);
		else
			Debug.Log ("No object was tapped at " + gesture.Position);
	}
}
