using System;
using System.Collections.Generic; //per il dizionario
using System.Text; // per la gestione UTF8
using System.Text.RegularExpressions; //per le regexp di java
using System.Xml.Serialization;
using System.Reflection; //per leggere Attributi in Runtime
using System.Globalization; //informazioni regionali
using SYLADOR;
using UnityEngine;

/// <summary>
/// Flips a tapped tile with its linked tiles and records completion when every registered tile is
/// lit.
/// </summary>
public class damChinaMaster : MonoBehaviour {

    public string tokenPage;
    public string tokenNextPage;

    [HideInInspector] public bool noclick;

    public AudioSource suonoFlio;

    List<damChina> lista = new List<damChina>();

    int count, attcount;

	// Use this for initialization
	void Awake() {
		noclick = false;
	}


	public void pushed(damChina ele) {
        // Blocks further taps until checkResult runs; it stays blocked after a win.
        noclick = true;
        ele.Cambia(!ele.iam);
        ele.linked.ForEach(obj=>{
            obj.Cambia(!obj.iam);
        });
		// The short delay lets every Cambia call set iam before the count is taken.
		Invoke("checkResult", 0.1f);
	}
	void checkResult() {
		// An empty list counts as complete, since zero lit equals zero tiles.
		if (lista.FindAll(obj => obj.iam == true).Count == lista.Count) {
			Invoke("doComplete", 0.25f);
		} else {
			noclick = false;
		}
	}
	void doComplete() {
		lista.Clear();
		GameKeys.Set(tokenPage, "0", "value");
		GameKeys.Set(tokenNextPage, "1", "value");
	}
	public  void addMe(damChina obj) {
		// Duplicate registrations are ignored so the completion count stays exact.
		if (!lista.Contains(obj)) lista.Add(obj);
	}
}
