/*
 * Sets each renderer in entiRenderer to the sprite at the same index in one chosen state, so every
 * stati entry needs at least as many sprites as there are renderers.
 */
using UnityEngine;

public class spriteSwitcher : MonoBehaviour {

	public elencoSprite[] stati;

	public SpriteRenderer[] entiRenderer;

	private int indice;
	
	public void switchSprites (int stato)
	{
		indice = 0;
		while (indice<entiRenderer.Length)
		{
			entiRenderer[indice].sprite=stati[stato].sprites[indice];
			indice++;
		}
	}

	[System.Serializable]
	public class elencoSprite
	{
		public Sprite[] sprites;
	}
}
