// Dissolve on Scene load, this is just to showcase the effect.

using UnityEngine;

public class DissolveOnSceneLoad : MonoBehaviour
{
	private float sliceAmount;
	private bool dissolve;
	
	public float dissolveSpeed = 0.1f;
	
	void Start()
	{
		dissolve = true;
	}

	void Update()
	{
		if (dissolve)
		{
			// The power falls from 0.65 by about 0.78 per unit of slice. At speed 0.1 it drops
			// below -0.5 after roughly 14.7 seconds.
			sliceAmount -= Time.deltaTime * dissolveSpeed;
			transform.renderer.material.SetFloat("_DissolvePower", 0.65f +  Mathf.Sin(0.9f) * sliceAmount);
			
			if (renderer.material.GetFloat("_DissolvePower") < -0.5f)
			{
				dissolve = false;
			}
		}
	}
}
