/*
 * Runs a two-state tappable button for a puzzle whose on/off state is stored as an integer game
 * key named by id (0 means off) and shown as one of two sprites. Every button listens to the
 * camera's TapRecognizer and resolves the topmost hit collider; only the button that was hit flips
 * its key and asks the master to check the puzzle. Listeners are added in Start only while the
 * master's token key is 0, and they are removed when the scene is left.
 */
using UnityEngine;

public class vucciriaFontanaGamePuls : MonoBehaviour {
	
	public vucciriaFontanaGameMaster master;
	public string id;
	public Sprite falseState;
	public Sprite trueState;
	public bool stato = false;
	
	private int myinst;
	private SpriteRenderer rende;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private vucciriaFontanaGamePuls hitMe;
	
	private void Start () {
		if(SYLADOR.GameKeys.Valuei(master.token) == 0){
			rende = GetComponent<SpriteRenderer>();
			setState();
			myinst = transform.GetInstanceID();
			
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}
	
	private void setState(){
		// The flip sound plays on every call, including the first call from Start.
		master.suonoFlip.slPlay(0.9f, 1.1f);
		if(SYLADOR.GameKeys.Valuei(id) == 0){
			rende.sprite = falseState;
			stato = false;
		} else {
			rende.sprite = trueState;
			stato = true;
		}
	}
	
	private void switchState(){
		if(SYLADOR.GameKeys.Valuei(id) == 0){
			SYLADOR.GameKeys.Seti(id, 1);
		} else {
			SYLADOR.GameKeys.Seti(id, 0);
		}
		setState();
	}
	
	public void OnTap (TapGesture gesture) {
		if (master.noclick || gC.overlayOps || gC.guiOps || sC.noInput) return;
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length > 0){
			hitter = hit [0];
		} else {
			return;
		}
		
		foreach (RaycastHit2D hitFound in hit) {
			// The highest sortingOrder wins. On a tie the earlier hit is kept.
			if (hitFound.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = hitFound;
			}
		}
		
		hitMe = hitter.transform.GetComponent<vucciriaFontanaGamePuls>();
		if(hitMe is vucciriaFontanaGamePuls){
			// All buttons receive every tap, so the instance-id match makes sure only the tapped
			// one toggles.
			if(hitMe.transform.GetInstanceID() == myinst){
				switchState();
				master.checkState();
			}
		}
		
	}
	
	public void OnLeaveScene(System.Object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
