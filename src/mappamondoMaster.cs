using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SYLADOR;

/// <summary>
/// Drives the globe route puzzle. It compares the ordered marker presses with the expected route
/// read from seq, and pages the globe views through GameKeys.
/// </summary>
public class mappamondoMaster : MonoBehaviour
{
	public string minigameToken;
	// sequenza finale - id degli spin, che si aggiungono come si aggiungono i premuti
	public string seq;
	public AudioSource suono;
	public AudioSource suonoBad;
	public AudioSource suonoRot;
	public AudioSource suonoNorot;
	// spin
	public string[] pages;
	public string[] pagesSmall;
	// indice
	int idx;
	int page;
	// robe di colletto
	List<string> rotta = new List<string>();	// rotta build
	List<mappamondoPushme> premuti = new List<mappamondoPushme>(); // premuti
	List<mappamondoPushme> pulsanti = new List<mappamondoPushme>(); // every registered marker
	List<PolygonCollider2D> areaRuota = new List<PolygonCollider2D>(); // page-turn areas
	bool seqCorretta;
	
	/// <summary>
	/// Splits seq on commas and spaces and drops empty entries, so "a, b,c" gives the route
	/// [a,b,c]. When the minigame is already complete, the route stays empty.
	/// </summary>
	void Start()
	{
		// recupero la seq da confrontare
		if(minigameNotComplete())
			rotta = seq.Split(new Char [] {',', ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
	}
	
	public void setupMe(mappamondoPushme val)
	{
		pulsanti.Add(val);
	}
	
	public void addAreaRuota(PolygonCollider2D val)
	{
		areaRuota.Add(val);
	}
	
	public void addMe(mappamondoPushme val)
	{
		premuti.Add(val);
		checkSeq();
	}
	
	public void removeMe(mappamondoPushme val)
	{
		premuti.Remove(val);
		checkSeq();
	}
	
	// SCELTE ED OPERAZIONI CONSEGUENTI
	void checkSeq()
	{
		// Order matters, because presses must match the route id by id. Once the press count
		// reaches the route length without a match, every press is undone, so a wrong attempt
		// never grows past the route length.
		seqCorretta = rotta.SequenceEqual(premuti.Select(x => x.id));
		if(seqCorretta)
			gameCompletato();
		else if(premuti.Count==rotta.Count)
			gameReset();
	}
	
	public void gameReset()
	{
		// ok, sono arrivato alla fine delle nove (almeno) scelte, mi devo fermare
		if(suonoBad!=null && !suonoBad.isPlaying)
			suonoBad.slPlay();
		// Each pressed marker is matched by id against all registered markers, so every marker
		// sharing that id is switched off.
		premuti.ForEach(delegate(mappamondoPushme obj) {
			pulsanti.ForEach(delegate(mappamondoPushme item) {
				if(item.id==obj.id) item.setOff();
			});
		});
		premuti.Clear();
	}
	
	public void gameCompletato()
	{
		// ok, sono arrivato alla fine delle nove (almeno) scelte, mi devo fermare
		if(suono!=null && !suono.isPlaying)
			suono.slPlay();

		// Setting the token to "1" makes minigameNotComplete false, which stops every tap handler.
		// The wheel areas are disabled as well.
		GameKeys.Set(minigameToken, "1");
		areaRuota.ForEach(delegate(PolygonCollider2D obj) {
			obj.enabled = false;
		});
	}

	public void popped()
	{
		// riparti dalla pagina corrente
		if(minigameNotComplete()) {
			// Resumes from the first page whose key holds 1. If none does, page keeps its previous
			// value.
			for (idx=0; idx<pages.Length; idx++) {
				if(GameKeys.Valuef(pages[idx])==1.0f) {
					page = idx;
					break;
				}
			}
		}
	}
	
	public void pageDX()
	{
		// The current page keys are cleared before moving and set again afterwards, so only the
		// clamped page ends up shown. At either end the page stays put and the refusal sound
		// plays.
		thisableCurrent();
		page ++;
		if(page>=pages.Length) {
			if(suonoNorot!=null && !suonoNorot.isPlaying)
				suonoNorot.slPlay();
			page = pages.Length-1;
		} else {
			if(suonoRot!=null && !suonoRot.isPlaying)
				suonoRot.slPlay();
		}
		showCurrent();
	}

	public void pageSX()
	{
		thisableCurrent();
		page --;
		if(page<0) {
			if(suonoNorot!=null && !suonoNorot.isPlaying)
				suonoNorot.slPlay();
			page = 0;
		} else {
			if(suonoRot!=null && !suonoRot.isPlaying)
				suonoRot.slPlay();
		}
		showCurrent();
	}
	
	void thisableCurrent()
	{
		GameKeys.Set(pages[page], "0");
		GameKeys.Set(pagesSmall[page], "0");
	}
	
	void showCurrent()
	{
		GameKeys.Set(pages[page], "1");
		GameKeys.Set(pagesSmall[page], "1");
	}

	public bool minigameNotComplete()
	{
		// Any nonzero token counts as complete.
		return GameKeys.Valuei(minigameToken)==0;
	}
}
