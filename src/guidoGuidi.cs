/*
 * Keeps the loaded guide list in a static property and builds a guideSet for the page node of a
 * given type. The set holds the translated head and desc, the raw pag string, and pictures loaded
 * from Resources under guida/.
 */
using UnityEngine;
using System;

public class guidoGuidi : MonoBehaviour {
	// Neh...non uso singleton tanto per simpatia devo chiamare da lontano anche
	// per cercare la posizione della pagina
	private static CML _guidelist;

	public static CML Guidelist {
		get { return _guidelist; }
		set { _guidelist = value; }
    }

	public static guideSet guida(string codice) {
		cmlData completo = Guidelist.GetFirstNodeOfType(codice);
		if(completo == null) {
			return null;
		}

		guideSet risultato = new guideSet();
		// Names are split on commas and spaces with empty entries dropped, so "a, b" gives two
		// names. Pictures load only when there are one to four names; otherwise pix stays null.
		string[] arrayPix = completo.String("pix").Split(new Char [] {',',' '}, StringSplitOptions.RemoveEmptyEntries);
		if(arrayPix.Length > 0 && arrayPix.Length <5) {
			// Immagini
			risultato.pix = new Texture2D[arrayPix.Length]; 
			for(int i=0;i<arrayPix.Length;i++) {
				risultato.pix[i] = Resources.Load("guida/"+arrayPix[i]) as Texture2D;
			}

		} else {
			risultato.pix = null;
		}

		risultato.titolo = babel.trd(completo.String("head"));
		risultato.contenuto = babel.trd(completo.String("desc"));
		risultato.pagine = completo.String("pag");

		return risultato;
	}

	public static int last() {
		return Guidelist.Count - 1;
	}

	// *************************************************************************
	// classe interna
	// *************************************************************************
	public class guideSet {
		public string titolo;
		public string contenuto;
		public string pagine;
		public Texture2D [] pix;
	}
}
