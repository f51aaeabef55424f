/*
 * Judges a race of four walkers. Walkers call Arrived at the end of a forward run and resetButton
 * at the end of a backward run. The game completes only when all four arrival times fall within
 * tempoMinimo of the earliest one. Otherwise all four are sent back.
 */
using UnityEngine;
using System.Collections.Generic;

public class wpMaster : MonoBehaviour {
	
	[HideInInspector]public bool noClick;
	[HideInInspector]public Transform granpa;
	
	public float tempoMinimo = 1f;
	public SpriteRenderer startButton;
	public SpriteRenderer startButtonb;
	public AudioSource urto;
	public AudioSource completo;
	public AudioSource blocco;
	
	private List<wpWalker> amuleti = new List<wpWalker>();
	private List<wpWalker> endrunner = new List<wpWalker>();
	private List<float> tempo = new List<float>();
	private List<float> zona = new List<float>();
	
	private float primo;
	private float now;
	
	private Transform trn;
	private float idx;
	
	private void Start () {
		trn = transform;
		granpa = trn.parent;
		reset();
		endrunner.Clear();
	}
	
	public void popUpIn () {
		noClick = false;
		endrunner.Clear();
	}
	
	public void popUpOut () {
		noClick = true;
	}
	
	/// <summary>
	/// A loser's time is multiplied by 100, which pushes it outside the window. For example, with
	/// tempoMinimo 1, arrivals at 10.0, 10.4, 10.9 and 11.2 give a cutoff of 11.0, so zona holds 3
	/// and the walkers reset. A repeated elem is not recorded again, but the count check still
	/// runs.
	/// </summary>
	public void Arrived (wpWalker elem, bool loser = false) {
		if(!amuleti.Contains(elem)){
			amuleti.Add(elem);
			if(loser){
				now = Time.time*100;
			} else {
				now = Time.time;
			}
			if(now < primo) {
				primo = now;
			}
			tempo.Add(now);
		}
		
		if(amuleti.Count == 4){
			zona = tempo.FindAll(p => p <= (primo + tempoMinimo));
			
			if(zona.Count == 4){
				gameCompletato();
			} else {
				amuleti.ForEach(obj => obj.reset());
			}
		}
	}
	
	public void gameCompletato(){
		completo.slPlay();
		sC.screenController.setMinZoom();
		SYLADOR.GameKeys.Set("minigame_altare_completato","1");
	}
	
	/// <summary>
	/// Once all four walkers are back, the start button sprite is restored and clicks are allowed
	/// again.
	/// </summary>
	public void resetButton (wpWalker elem) {
		if(!endrunner.Contains(elem)){
			endrunner.Add(elem);
		}
		
		if(endrunner.Count == 4){
			startButton.enabled = true;
			startButtonb.enabled = false;
			endrunner.Clear();
			reset();
			noClick = false;
		}
	}
	
	public void reset () {
		amuleti.Clear();
		tempo.Clear();
		zona.Clear();
		// Infinity makes the first arrival become the minimum.
		primo = Mathf.Infinity;
		now = 0;
	}
}
