/*
 * Gives every sheet the shared chalk and eraser textures and the limit, and sets each to inactive
 * (-1). Start restores each note renderer from its "basamappunti_N" sprt key, where -1 means
 * blank. refreshAppunti updates a single note later.
 */
using System;

using SYLADOR;

using UnityEngine;

public class sagrato_00 : MonoBehaviour {
	
	public sagrato_carboncino[] fogli;
	
	public Texture2D gesso;
	public Texture2D gomma;
	
	public float limite;
	
	public Texture2D[] bassoPic;
	public Texture2D blank;
	
	public Sprite[] spriteAppunto;
	public Sprite blankAppunto;
	
	public SpriteRenderer[] basAppunto;
	
	public AudioSource sGomma;
	public AudioSource sMatita;
	public AudioSource sFoglio;
	
	void Start () {
		foreach( sagrato_carboncino f in fogli) {
			f.gesso = gesso;
			f.gomma = gomma;
			
			f.limite = limite;
			f.attivo = -1;
		}
		
		for (int i = 0; i < basAppunto.Length; i++) {
			
			int appunto = GameKeys.Valuei("basamappunti_" + (i), "sprt");
			Sprite s = blankAppunto;
			if (appunto != -1) {
				s = spriteAppunto[appunto];
			}
			
			basAppunto[i].sprite = s;
			
		}
		
	}
	
	
	/// <summary>
	/// The second token of nome is a 1-based slot, so "x_3" sets slot 2. For "bianca" the slot is
	/// blank; otherwise the second token of val is matched against sprite names. The index found,
	/// or -1, is saved.
	/// </summary>
	public void refreshAppunti (string nome, string val) {
		
		string[] item = nome.Trim().Split(new char[] { '_', ' ' }, StringSplitOptions.RemoveEmptyEntries);
		
		int itemn = int.Parse(item[1]);
		
		itemn -= 1;
		
		int find = -1;
		
		Sprite daMostrare = blankAppunto;
		
		if (val != "bianca") {
		
			string[] sheet = val.Trim().Split(new char[] { '_', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < spriteAppunto.Length; i++) {
				
				if (spriteAppunto[i].name == sheet[1]) {
					find = i;
					break;
				}
			}
			
			if (find != -1) {
				daMostrare = spriteAppunto[find];
			}
		}
		
		GameKeys.Seti("basamappunti_" + itemn, find, "sprt");
		
		basAppunto[itemn].sprite = daMostrare;
		
	}
}
