/*
 * Runs a looping carousel over the elementi cards. Start numbers them and lays them out: the first
 * goes in the middle slot, pulsing and clickable; the last goes in the front slot; the rest sit
 * hidden behind. It then advances on a 5 s timer. Each advance, by timer or tap, brings the chosen
 * card forward, sends the one before it back and fades in the one after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class surveyMasterCycler : MonoBehaviour {
	
	public int orderAvanti;
	public int orderDietro;
	public int orderMezzo;
	
	public List<surveyCycler> elementi;
	
	public Vector3 orgPos;
	public Vector3 orgScale;
	public Vector3 destPos;
	public Vector3 destScale;
	
	public AudioSource drama;
	
	private int actual;
	private int prec;
	private int pros;

	private int idx;
	
	private float durata = 5.0f;
	
	// Use this for initialization
	void Start () {
		idx=0;
		while (idx<elementi.Count)
		{
			elementi[idx].id=idx;
			if (idx == 0)
			{
				elementi[idx].setUp(1.0f, orgPos, orgScale, false, orderMezzo);
				elementi[idx].doPulse=true;
			}
			else if (idx==elementi.Count - 1)
			{
				elementi[idx].setUp(1.0f, destPos, destScale, true, orderAvanti);
			}
			else
			{
				elementi[idx].setUp(0.0f, orgPos, orgScale, true, orderDietro);
			}
			idx++;
		}
		actual = 0;
		// pros starts at 0, so the first timed advance brings card 0 forward and sends the last
		// card, which starts in front, back.
		pros = 0;
		if (durata > 0.0f)
		{
			InvokeRepeating("autoClick", durata, durata);
		}
		drama.slPlay();
	}
	
	public void esternalClick()
	{
		CancelInvoke("autoClick");
		InvokeRepeating("autoClick", durata*2, durata);
	}
	
	private void autoClick()
	{
		clicked(pros);
	}
	
	public void clicked (int id) 
	{
		actual = id;
		
		// Neighbours wrap around: with 3 cards and id 2, pros becomes 0 and prec becomes 1.
		pros = actual + 1;
		prec = actual - 1;
		if (pros >= elementi.Count)
		{
			pros = 0;
		}
		if (prec < 0)
		{
			prec = elementi.Count-1;
		}

		elementi[actual].comeIn();
		elementi[prec].comeOut();
		elementi[pros].fade();
	}
}
