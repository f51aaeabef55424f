/*
 * Coordinates a block puzzle. Pieces register once each through addMe, and the object stops or
 * starts its four sounds and blocks taps through noclick. It then either marks the puzzle solved
 * or calls resetMe on every registered piece. Completion moves theKey to a fixed local spot and
 * writes 1 under token's "value"; the reset and skip buttons read that key to decide whether to
 * listen at all.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class sokobanMaster : MonoBehaviour {
	
	public string token;
	
	[HideInInspector]
	public bool noclick;

	[HideInInspector]
	public bool completo;

	[HideInInspector]
	public Transform theKey;

	public AudioSource suonoStart;
	public AudioSource suonoLoop;
	public AudioSource suonoEnd;
	public AudioSource suonoReset;

	[HideInInspector]
	public float griSize = 0.1f;
	[HideInInspector]
	public List<sokobanElem> lista = new List<sokobanElem>();

	private int i;

	void Akake()
	{
		noclick=false;
		completo=false;
	}

	public void gameCompletato () 
	{
		suonoEnd.slStop();
		suonoLoop.slStop();
		suonoStart.slStop();
		suonoReset.slStop();
		noclick=true;
		completo=true;
		theKey.localPosition=new Vector3(5.6f, 0.7f, 0);
		SYLADOR.GameKeys.Seti(token, 1, "value");
	}

	public void resetta () 
	{
		noclick=true;
		suonoEnd.slStop();
		suonoLoop.slStop();
		suonoStart.slStop();
		suonoReset.slPlay();
		StartCoroutine("doResetta");
	}

	IEnumerator doResetta()
	{
		if (lista.Count > 0)
		{
			// Pieces reset from the last registered to the first, with a 0.05 s wait after each.
			// With 4 pieces, noclick stays set for about 0.2 s plus one frame.
			i=lista.Count-1;
			while (i>=0)
			{
				lista[i].resetMe();
				yield return new WaitForSeconds(0.05f);
				i--;
			}
			yield return new WaitForEndOfFrame();
		}
		noclick=false;
		StopCoroutine("doResetta");
	}

	public void addMe (sokobanElem obj) 
	{
		if (!lista.Contains(obj))
		{
			lista.Add(obj);
		}
	}
}
