/*
 * Each time the object is enabled, picks this SpriteRenderer's sprite from the language string of
 * the music manager held by the root introPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class introLetterLang : MonoBehaviour {
	[Header("0 - English, 1 - Italian, 2 - French, 3 - Spanish, 4 - German, 5 - Russian")]
	public Sprite[] sprites = new Sprite[6];
	public int lingDefault;
	private musicManager musManager;
	private SpriteRenderer me;
	private static Dictionary<string, int> lk;

	void Awake () {
		me = GetComponent<SpriteRenderer>();
	}

	void OnEnable(){
		musManager = transform.root.GetComponent<introPlayer>().mManager;
		if(musManager != null){
			// English has no case of its own: it, any unlisted name and a missing manager all use
			// sprites[lingDefault], so lingDefault must be a valid index.
			switch(musManager.ling){
				case "Italian":
					me.sprite = sprites[1];
				break;
				
				case "French":
					me.sprite = sprites[2];
				break;

				case "Spanish":
					me.sprite = sprites[3];
				break;

				case "German":
					me.sprite = sprites[4];
				break;

				case "Russian":
					me.sprite = sprites[5];
				break;

				default:
					me.sprite = sprites[lingDefault];
				break;
			}
		}else{
			me.sprite = sprites[lingDefault];
		}
	}

}
