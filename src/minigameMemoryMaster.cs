/*
 * Coordinates a memory-match game. Tiles register through addMe, and popped copies them into the
 * live tiles list and prepares each one, unless the game was skipped or is already solved. Tiles
 * report being shown or hidden, and gameTiles holds those face up; checkTiles resolves them once
 * two are up. removeMe drops taken tiles and calls complete when none remain, and complete sets
 * token to 1 when the board is empty or otherwise takes the remaining tiles one every 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYLADOR;

public class minigameMemoryMaster : MonoBehaviour
{
	public string			token;
	
	public AudioSource		show, hide, take, finish;
	
	[HideInInspector]
	public float			spd		= 6f;
	public float			hideDelay = 0.1f;
	[HideInInspector]
	public bool				nomoreInput;
	[HideInInspector]
	public bool				gameSkipped;
	
	[HideInInspector]
	public List<minigameMemoryPuls>	gameTiles = new List<minigameMemoryPuls>();
	List<minigameMemoryPuls>		tiles = new List<minigameMemoryPuls>();
	List<minigameMemoryPuls>		orgTiles = new List<minigameMemoryPuls>();
	int				ix, takenID;

	public void complete()
	{
		nomoreInput = true;
		gameSkipped = true;
		if(GameKeys.Valuei(token, "value") == 0)
		{
			if(tiles.Count != 0)
				StartCoroutine("takeAll");
			else
			{
				finish.slPlay();
				GameKeys.Seti(token, 1, "value");
			}
		}
	}
	
	IEnumerator takeAll()
	{
		for(ix = tiles.Count - 1; ix >= 0; ix--)
		{
			tiles[ix].Take();
			yield return new WaitForSeconds(0.1f);
		}
		StopCoroutine("takeAll");
	}
	
	public void addMe(minigameMemoryPuls obj)
	{
		if(!orgTiles.Contains(obj))
			orgTiles.Add(obj);
	}
	
	public void removeMe(minigameMemoryPuls obj)
	{
		tiles.Remove(obj);
		gameTiles.Remove(obj);
		
		if(tiles.Count == 0)
			complete();
	}
	
	public void tileShown(minigameMemoryPuls obj)
	{
		if(!gameTiles.Contains(obj))
			gameTiles.Add(obj);
		
		checkTiles();
	}
	
	public void tileHidden(minigameMemoryPuls obj)
	{
		gameTiles.Remove(obj);
	}
	
	void checkTiles()
	{
		if(gameTiles.Count >= 2)
		{
			// Only the first two face-up tiles decide the match: with ids 3 and 5 every face-up
			// tile is hidden.
			if(gameTiles[0].id != gameTiles[1].id)
			{
				for(ix = 0; ix < gameTiles.Count; ix++)
				{
					gameTiles[ix].Hide(false);
				}
			}
			else
			{
				takenID = gameTiles[0].id;
				// Iterates backward because taking or hiding a tile can remove it from gameTiles
				// during the loop.
				for(ix = gameTiles.Count - 1; ix >= 0; ix--)
				{
					if(gameTiles[ix].id == takenID)
						gameTiles[ix].Take();
					else
						gameTiles[ix].Hide(false);
				}
			}
		}
	}

	public void popped()
	{
		// After a skip, popping the board again does not rebuild the tiles.
		if(gameSkipped)
			return;
			
		if(GameKeys.Valuei(token, "value") == 0)
		{
			tiles.Clear();
			orgTiles.ForEach(obj => tiles.Add(obj));
			gameTiles.Clear();
			tiles.ForEach(obj => obj.preparati());
		}
	}
}
