/*
 * centraElemento moves padre to the world point at the viewport centre plus offset, using this
 * object's z.
 */
using UnityEngine;

public class centerMeSimple : MonoBehaviour {

	public Transform padre;
	public Transform figlio;
	public Vector2 offset = Vector2.zero;
	
	public void centraElemento() {
		Vector3 pos = sC.cameraMain.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));
		padre.position = new Vector3(pos.x + offset.x, pos.y + offset.y, transform.position.z);
	}
}
