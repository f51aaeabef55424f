/*
 * Tracks a set of wheels and stores 1 under token once every registered wheel has reported
 * completion. Wheels join through addMe and report through completed, and both ignore duplicates.
 * resettali and completali empty the completed list before calling Resetta or gameComplete on each
 * wheel.
 */
using UnityEngine;
using System.Collections.Generic;
using SYLADOR;

public class minigameCassaforteMaster : MonoBehaviour
{
	// chiave calcolata per il check
	public string token;
	// per entrare in startup
	public string setupToken;
	public AudioSource suonoStart;
	public AudioSource suonoLoop;
	public AudioSource suonoBad;
	
	List<minigameCassafortePuls> completati = new List<minigameCassafortePuls>();
	List<minigameCassafortePuls> rotelle = new List<minigameCassafortePuls>();

	void Start()
	{
		completati.Clear();
	}
	
	public void addMe(minigameCassafortePuls obj)
	{
		if(!rotelle.Contains(obj))
			rotelle.Add(obj);
	}

	public void resettali()
	{
		completati.Clear();
		rotelle.ForEach(delegate(minigameCassafortePuls obj){
			obj.Resetta();
		});
	}
	
	public void completali()
	{
		completati.Clear();
		rotelle.ForEach(delegate(minigameCassafortePuls obj){
			obj.gameComplete();
		});
	}
	
	public void completed(minigameCassafortePuls obj)
	{
		// Repeated reports are ignored, so with three wheels the reports A, A, B give a count of 2
		// and no key is set.
		if(!completati.Contains(obj))
			completati.Add(obj);
		// attiva quando tutti terminati
		if(completati.Count==rotelle.Count)
			GameKeys.Seti(token, 1);
	}
}
