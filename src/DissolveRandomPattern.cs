/*
 * Randomizes the _DissolveTex offset, each axis between 1 and 10, on Awake.
 */
using UnityEngine;

public class DissolveRandomPattern : MonoBehaviour
{
	void Awake()
	{
		transform.renderer.material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f,10f), Random.Range(1f,10f)));
	}
}
