/*
 * Lets a tap on this sprite restart the parent gestureMinigame. Start subscribes to the camera's
 * TapRecognizer and the scene-leave event only while the game token is not 1, and OnLeaveScene
 * removes both handlers. OnTap finds the topmost collider under the tap. If it is this object, the
 * setup token is 1 and the master is not frozen, it calls resetta, shows the sprite briefly and
 * plays the button sound.
 */
using UnityEngine;
using SYLADOR;

public class gestureMinigameReset : MonoBehaviour {
	private gestureMinigame master;
	private int myinst;
	private RaycastHit2D[] hit;
	private RaycastHit2D hitter;
	private gestureMinigameReset hitMe;
	/// <summary>
	/// Blocks further taps from an accepted reset until clicked runs 0.1 s later.
	/// </summary>
	private bool nomore;
	private SpriteRenderer rende;

	void Start(){
		master = transform.parent.GetComponent<gestureMinigame>();
		rende = GetComponent<SpriteRenderer>();
		rende.enabled = false;
		if(GameKeys.Valuei(master.gameToken) != 1){
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			nomore = false;
		}
	}

	public void OnTap(TapGesture gesture){
		if(nomore) return;
		if(gC.overlayOps) return;
		if(gC.guiOps) return;
		if(sC.noInput) return;

		// A zero-direction RaycastAll returns every collider at the tap point; the loop keeps the
		// hit with the highest sortingOrder, and the earlier hit wins a tie.
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length == 0) return;
		hitter = hit[0];
		foreach(RaycastHit2D h in hit) {
			if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<gestureMinigameReset>();
		// Every instance gets the same gesture, so the instance ID check stops sibling buttons
		// from reacting.
		if(hitMe is gestureMinigameReset && hitMe.transform.GetInstanceID() == myinst && GameKeys.Valuei(master.setupToken) == 1 && !master.freeze){
			nomore = true;
			master.resetta();
			rende.enabled = true;
			gC.gControl.buttonSound.slPlay(.9f, 1.1f);
			Invoke("clicked", .1f);
		}
	}

	void clicked(){
		rende.enabled = false;
		nomore = false;
	}

	public void OnLeaveScene(object source, SYLADOREvent e){
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

}
