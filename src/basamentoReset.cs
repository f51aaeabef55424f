/*
 * Acts as a reset button for the basamento puzzle while it is unsolved. Start empties any contents
 * recorded for the tiles and subscribes to taps. A tap on this object shows its sprite, blocks
 * further taps, sends the tiles back one per frame (faseA) and clears the area and carrier keys
 * (faseB). checkReset polls every 0.05 s and hides the sprite and unblocks taps once both phases
 * are done. Leaving the scene removes both subscriptions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using slCommon;

public class basamentoReset : MonoBehaviour {

	public ente[] tiles;
	public AudioSource suono;
	private bool nomore;

	private bool faseA;
	private bool faseB;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private basamentoReset hitMe;
	private int myinst;
	private SpriteRenderer rende;

	void Start() {
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		faseA = false;
		faseB = false;
		
		if (SYLADOR.GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			string containedName = string.Empty;
			foreach (ente tile in tiles) {
				containedName = SYLADOR.GameKeys.Value(tile.id, "cont");
				// An empty cont means the tile holds nothing; otherwise the contained item's value
				// and bring fields and the tile's cont are all cleared.
				if (containedName != string.Empty) {
					SYLADOR.GameKeys.Set(containedName, string.Empty);
					SYLADOR.GameKeys.Set(containedName, string.Empty, "bring");
					SYLADOR.GameKeys.Set(tile.id, string.Empty, "cont");
				}
			}
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += new gC.GuiControllerEventHandler(OnLeaveScene);
			nomore = false;
		} else {
			// When the puzzle is solved the handlers are never attached and nomore stays true.
			nomore = true;
		}
	}
	
	public void OnTap(TapGesture gesture) {
		if (nomore || gC.overlayOps || sC.noInput) return; 
		// A zero-direction RaycastAll returns every 2D collider under the tapped point.
		hit = Physics2D.RaycastAll(
			sC.cameraMain.ScreenToWorldPoint (gesture.Position),
			Vector2.zero
		);
		if (hit.Length == 0) return;
		
		hitter = hit[0];
		// Keeps the hit whose renderer has the highest sorting order, the topmost sprite; on a tie
		// the earlier hit wins.
		foreach (RaycastHit2D temp in hit) {
			if (temp.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = temp;
			}
		}
		
		hitMe = hitter.transform.GetComponent<basamentoReset>();
		if ((hitMe is basamentoReset) && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei("minigame_basamento_completato", "value") == 0) {
			rende.enabled = true;
            nomore = true;
			faseA = false;
			faseB = false;
			slAudio.slPlay(gC.gControl.buttonSound, 0.9f, 1.1f);
			if (suono && !suono.isPlaying) slAudio.slPlay(suono);
			StartCoroutine("resPos");
			resData();
		}
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= new gC.GuiControllerEventHandler(OnLeaveScene);
	}
	
	private IEnumerator resPos() {
		foreach (ente tempTile in tiles) {
			tempTile.posBack();
			yield return new WaitForEndOfFrame();
		}
		faseA = true;
		StopCoroutine("resPos");
	}
	
	private void resData() {
			SYLADOR.GameKeys.Set("area_u_1_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_u_1_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("area_u_2_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_u_2_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("area_u_3_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_u_3_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("area_v_1_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_v_1_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("area_v_2_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_v_2_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("area_v_3_contained", string.Empty);
			SYLADOR.GameKeys.Set("area_v_3_contained", string.Empty, "bring");
			SYLADOR.GameKeys.Set("carrier", string.Empty);
		
		// resData runs synchronously right after resPos starts, so faseB is already true while
		// faseA still waits one frame per tile.
		faseB = true;
		CancelInvoke("checkReset");
		InvokeRepeating("checkReset", 0.0f, 0.05f);
	}
	
	private void checkReset() {
		if (faseA && faseB) {
			CancelInvoke("checkReset");
			rende.enabled = false;
            nomore = false;
            return;
		} else {
			return;
		}
	}
}
