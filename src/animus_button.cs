/*
 * While minigame_animus_completato reads 0 and bastonedapasseggio_inserito is not 0, a tap on this
 * button plays the sound, hides the sprite, sets graphicToken to 0 and reports sonoOrario to
 * master.addStep. After 0.2 seconds, callBack shows the sprite again and sets graphicToken back to
 * 1. Start subscribes to taps and scene leave only when the minigame key is 0, and OnLeaveScene
 * removes both.
 */
using UnityEngine;

public class animus_button : MonoBehaviour {
	public AudioSource suono;
	public string graphicToken;
	public bool sonoOrario;
	public animus_master master;

	bool nomore;
	RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private SpriteRenderer rende;

	void Start () {
		rende = GetComponent<SpriteRenderer>();
		if(SYLADOR.GameKeys.Valuei("minigame_animus_completato","value")==0){
			nomore = false;
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}
	public void OnTap(TapGesture gesture) {
		if(nomore || SYLADOR.GameKeys.Valuei("minigame_animus_completato","value") == 1 || SYLADOR.GameKeys.Valuei("bastonedapasseggio_inserito","value")==0 || gC.overlayOps || sC.noInput || gC.guiOps)	return;
		hit = Physics2D.RaycastAll((Vector2)sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length == 0) return;
		hitter = hit[0];
		foreach(RaycastHit2D tp in hit){
			if( tp.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = tp;
			}
		}
		// The match is by collider name, so any hit collider with the same name also counts.
		if(hitter.collider.name == transform.collider2D.name) { //se il click cade "dentro" uno degli oggetti
			nomore = true;
			suono.slPlay(0.9f, 1.1f);
			rende.enabled=false;
			SYLADOR.GameKeys.Seti(graphicToken, 0, "value");
			master.addStep(sonoOrario);
			// nomore blocks further taps until callBack clears it.
			Invoke("callBack",0.2f);
		}
	}
	void callBack(){
		rende.enabled=true;
		SYLADOR.GameKeys.Seti(graphicToken, 1, "value");
		nomore = false;
	}
	public void OnLeaveScene(object source,  SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
