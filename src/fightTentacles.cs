/*
 * Plays a tentacle animation by swapping the material texture through seq, from index 1 on, at 0.1
 * s per frame after tinting the material white. showOut puts back the resting frame seq[0].
 */
using UnityEngine;
using System.Collections;

public class fightTentacles : MonoBehaviour
{
	public Texture[] seq;
	private Medvedya.SpriteDeformerTools.SpriteDeformerAnimation sprit;

	void Awake()
	{
		sprit=GetComponent<Medvedya.SpriteDeformerTools.SpriteDeformerAnimation>();
	}

	public void showIn()
	{
		StartCoroutine("doShowIn");
	}

	IEnumerator doShowIn()
	{
		sprit.renderer.material.color=Color.white;
		// Index 0 is skipped because it is the resting frame that showOut restores.
		for (int i=1;i<seq.Length;i++) {
			sprit.renderer.material.mainTexture=seq[i];
			yield return new WaitForSeconds(0.1f);
		}
		StopCoroutine("doShowIn");
	}

	public void showOut()
	{
		sprit.renderer.material.mainTexture=seq[0];
	}
}
