/*
 * Runs a sliding and rotating tile puzzle over child ente objects of type rotaswap that are
 * draggable and not listed in escludiTiles. Start records each tile's home position, then gives
 * every tile except tileMancante a random rotation and a shuffled home. It keeps those tiles
 * locked until tokenGameAttivato turns 1. checkROTSWAP writes 1 to tokenGameCompleto once all
 * tiles are placed, and skipGame animates the tiles home before writing the same key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class tunnelCheckTile : MonoBehaviour
{
	public string escludiTiles=string.Empty;
	public string tileMancante=string.Empty;
	
	public string tokenGameCompleto=string.Empty;
	public string tokenGameAttivato="mattonellacortileinserita";
	
	private int[] rndrot = { 0, 90, 180, 270 };
	private int rnd;
	private int idx;
	private int arot;
	private float dpos;
	
	private float jx;
	
	private bool completo;
	
	private cmlData dato;
	
	public class tilez
	{
		public ente ent;
		public Vector3 pos;
		public bool placed;
		public bool isStart;
	}
	
	private List<tilez> lista = new List<tilez>();
	private List<Vector3> rndpos = new List<Vector3>();
	private List<string> escl = new List<string>();
	
	void Start()
	{
		if (SYLADOR.GameKeys.Valuei(tokenGameCompleto, "value") == 0)
		{
			// Ids may be separated by commas, spaces or both, and empty pieces are dropped, so "a,
			// b" yields a and b.
			escl = escludiTiles.Split(new char[]{',', ' '}, StringSplitOptions.RemoveEmptyEntries).ToList();
			
			ente[] entiarr=GetComponentsInChildren <ente>();
			
			foreach (ente elem in entiarr)
			{
				if (elem.tipo == dt.tp.rotaswap && elem.draggable && !escl.Contains(elem.id))
				{
					tilez tile = new tilez();
					tile.ent=elem;
					tile.pos=tile.ent.transform.localPosition;
					if (tile.ent.id == tileMancante) {
						tile.isStart = true;
					}
					else
					{
						tile.isStart=false;
					}
					
					if (!tile.isStart)
					{
						// The start tile keeps its rotation and position, and its home is never
						// added to the shuffle pool.
						tile.ent.transform.localEulerAngles=new Vector3(0,0,rndrot[UnityEngine.Random.Range(0, rndrot.Length)]);
						rndpos.Add(tile.pos);
					}
					lista.Add(tile);
				} else if (elem.tipo == dt.tp.rotaswap && elem.draggable && escl.Contains(elem.id)) {
					SYLADOR.GameKeys.Set(elem.id, string.Empty,"itr");
				}
			}
			
			lista.ForEach (delegate (tilez obj) 
			               {
					if (!obj.isStart)
					{
						// Drawing without replacement gives each moving tile one of the recorded
						// homes, possibly its own.
						rnd = UnityEngine.Random.Range(0, rndpos.Count);
						obj.ent.transform.localPosition=rndpos[rnd];
						rndpos.Remove(rndpos[rnd]);
					}
					return;
				}
				);
			
			abilitaTiles();
			
			// These subscriptions are made only for an unsolved puzzle and are removed in
			// OnLeaveScene.
			CMLGameKeys.OnKeyEvent+=OnKeyEventHappened;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
		
	}
	
	private void OnKeyEventHappened(object source, SYLADOREvent e) {
		
		dato = source as cmlData;
		
		// Every key event arrives here; only tokenGameAttivato reaching 1 while unsolved unlocks
		// the tiles.
		if (dato.data_type == tokenGameAttivato && dato.Int("value") == 1 && SYLADOR.GameKeys.Valuei(tokenGameCompleto, "value") == 0)
		{
			abilitaTiles(true);
		}
	}
	
	public void popped ()
	{
		lista.ForEach (delegate (tilez obj) 
		               {
				// Each tile's current local position is stored under its id as a ten-decimal
				// string in "opos".
				SYLADOR.GameKeys.Set(obj.ent.id, obj.ent.transform.localPosition.ToString("f10"), "opos");
				return;
			}
			);
		if (SYLADOR.GameKeys.Valuei(tokenGameAttivato, "value")==0)
		{
			abilitaTiles();
		}
		else
		{
			abilitaTiles(true);
		}
	}
	
	
	/// <summary>
	/// Passing true makes moving tiles draggable and clears rotaswapNoRot; the start tile is left
	/// as it is.
	/// </summary>
	public void abilitaTiles(bool valore = false)
	{
		lista.ForEach (delegate (tilez obj) 
		               {
				if (!obj.isStart)
				{
					obj.ent.draggable=valore;
					obj.ent.rotaswapNoRot=!valore;
				}
				return;
			}
			);
	}
	
	public void checkROTSWAP (ente ento) 
	{
		lista.ForEach (delegate (tilez obj) 
		               {
				// A tile counts as placed only at a rounded angle of 0 (360 counts as 0) and within
				// 0.1 units of its own spot.
				arot=Mathf.RoundToInt(obj.ent.transform.localEulerAngles.z)%360;
				dpos=Vector3.Distance(obj.ent.transform.localPosition, obj.pos);
            if (arot == 0 && dpos < 0.1f)
				{
					obj.placed=true;
				}
				else
				{
					obj.placed=false;
				}
				return;
			}
			);
		
		string stato=string.Empty;
		
		lista.ForEach (delegate (tilez obj) 
		               {
				stato += obj.ent.id+" "+obj.placed+" ";
				return;
			}
			);
		
		// lista also holds the start tile, so it too must be at angle 0 in its home. An empty list
		// passes TrueForAll.
		if (lista.TrueForAll (delegate (tilez item) {
			return item.placed;
		}))
		{
			SYLADOR.GameKeys.Set(tokenGameCompleto, "1", "value");
		}
		
	}
	
	public void skipGame()
	{
		if (SYLADOR.GameKeys.Valuei(tokenGameAttivato, "value")==1 && SYLADOR.GameKeys.Valuei(tokenGameCompleto, "value")==0)
		{
			StartCoroutine("doSkipGame");
		}
	}
	
	IEnumerator doSkipGame()
	{
		// Start poses are captured once, so each frame lerps from the same origin. At 2 per second
		// the move takes about 0.5 s. Euler angles lerp numerically, so a tile at 270 turns back
		// through 180 rather than forward by 90.
		var sPos = new Vector3[lista.Count];
		var sRot = new Vector3[lista.Count];
		idx=0;
		while (idx< lista.Count)
		{
			sPos[idx] = lista[idx].ent.transform.localPosition;
			sRot[idx] = lista[idx].ent.transform.localEulerAngles;
			idx++;
		}
		
		jx = 0.0f;
		while (jx <= 1.0f)
		{
			idx=0;
			while (idx< lista.Count)
			{
				lista[idx].ent.transform.localPosition=Vector3.Lerp(sPos[idx], lista[idx].pos, jx);
            lista[idx].ent.transform.localEulerAngles = Vector3.Lerp(sRot[idx], Vector3.zero, jx);
				idx++;
			}
			
			yield return new WaitForEndOfFrame();
			jx += Time.deltaTime*2;     
		}
		
		idx=0;
		while (idx< lista.Count)
		{
			lista[idx].ent.transform.localPosition=lista[idx].pos;
			lista[idx].ent.transform.localEulerAngles = Vector3.zero;
			idx++;
		}		
		// Tiles rest at their homes for 0.5 s before the completion key is written.
		yield return new WaitForSeconds(0.5f);
		SYLADOR.GameKeys.Set(tokenGameCompleto, "1", "value");
		StopCoroutine("doSkipGame");
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e) 
	{
		
		CMLGameKeys.OnKeyEvent-=OnKeyEventHappened;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		
	}
	
}
