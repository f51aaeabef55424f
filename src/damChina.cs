/*
 * Handles one tile of a light-toggle puzzle. While the completion key is 0, each tile registers
 * with the damChinaMaster on its parent, starts hidden, and listens for taps on the main camera. A
 * tap is ray-cast in 2D, and if this tile is the topmost sprite under it, the tile reports itself
 * to the master, which flips it and its linked tiles through Cambia. Cambia stores the new state
 * and fades the sprite alpha between transparent and opaque. Leaving the scene removes both event
 * handlers.
 */
using System.Collections;
using System.Collections.Generic; //per il dizionario
using System.Text; // per la gestione UTF8
using System.Text.RegularExpressions; //per le regexp di java
using System.Xml.Serialization;
using System.Reflection; //per leggere Attributi in Runtime
using System.Globalization; //informazioni regionali
using SYLADOR;
using UnityEngine;

public class damChina : MonoBehaviour {

	[HideInInspector] public SpriteRenderer rende;

    [HideInInspector] public bool iam;

    int myinst;

    float idx;

    RaycastHit2D hitter;
    RaycastHit2D[] hit;

    damChina hitMe;

    damChinaMaster master;

    public List<damChina> linked = new List<damChina>();

	Color colOn = new Color(1f, 1f, 1f, 1f);
	Color colOff = new Color(1f, 1f, 1f, 0f);

	// Use this for initialization
	void Start() {

		if (GameKeys.Valuei("minigame_cubo_completo", "value") == 0) {

			rende = GetComponent<SpriteRenderer>();

			// The parent must carry damChinaMaster; addMe ignores a tile that is already in its
			// list.
			master = transform.parent.GetComponent<damChinaMaster>();
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
            gC.gControl.AbbandonaScena += OnLeaveScene;
			master.addMe(this);

			iam = false;

			rende.color = colOff;
		}
	}
   
    public void Cambia(bool cosa) {
        master.suonoFlio.slPlay(0.9f, 1.1f);
        iam = cosa;
        StartCoroutine("doCambia");
    }

    IEnumerator doCambia() {
        idx = 0f;

        while (idx <= 1f) {
            // idx steps by five times the frame time, so a fade takes about 0.2 seconds whatever
            // the frame rate.
            rende.color = iam ? Color.Lerp(colOff, colOn, idx) : Color.Lerp(colOn, colOff, idx);

            yield return new WaitForEndOfFrame();

            idx += Time.deltaTime * 5f;
        }

        rende.color = iam ? colOn : colOff;
        StopCoroutine("doCambia");
    }

    public void OnTap(TapGesture gesture) {
        if (master.noclick || gC.overlayOps || gC.guiOps || sC.noInput)
            return;

        hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);

        if (hit.Length == 0)
            return;

        if ( hit.Length>0 ) 
            hitter = hit[0];

        // Every registered tile receives each tap, so each tile picks the hit with the highest
        // sortingOrder, with the first hit winning ties, and acts only when that hit is itself.
        foreach (RaycastHit2D hs in hit) {
            if ( hs.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
                hitter = hs;
        }

        hitMe = hitter.transform.GetComponent<damChina>();
        if (hitMe is damChina && hitMe.transform.GetInstanceID() == myinst) {
			// pushed flips this tile and each linked tile, and blocks input until checkResult runs
			// 0.1 seconds later.
			master.pushed(this);
		}
    }
    public void OnLeaveScene(object source, SYLADOREvent e) {
        sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
        gC.gControl.AbbandonaScena -= OnLeaveScene;
    }

}
