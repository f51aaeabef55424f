/*
 * A reset button for the globe minigame. Start takes the master from the parent transform. If the
 * minigame token is 0, it subscribes to taps and hides this object's sprite. A tap that lands on
 * it first in sorting order, while the minigame is still open, plays the button sound and shows
 * the sprite as a press flash. It then calls master.gameReset, which switches off every pressed
 * marker and empties the sequence. After 0.1 s, callBack hides the sprite and accepts taps again.
 */
using UnityEngine;
using SYLADOR;

public class mappamondoReset : MonoBehaviour
{
	int myinst;
	bool noclick; 
	RaycastHit2D hitter;
	RaycastHit2D[] hit;		
	mappamondoReset hitMe;
	SpriteRenderer rende;
	
	mappamondoMaster master;
	
	void Start()
	{
		// The reset must sit directly under the object that holds mappamondoMaster.
		master = transform.parent.GetComponent<mappamondoMaster>();
		// un po in ritardo rispetto agli altri
		if(GameKeys.Valuei(master.minigameToken)==0) {
			myinst = transform.GetInstanceID();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
			rende = GetComponent<SpriteRenderer>();
			rende.enabled = false;
		}
	}
	
	public void OnTap(TapGesture gesture)
	{
		// se giro a vuoto invia lancio
		if(!noclick && !gC.overlayOps && !sC.noInput && !gC.guiOps) {
			// raytrek
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
			if(hit.Length == 0) return;
			// quale ha l'order in layer maggiore?
			hitter = hit[0];
			for (int i=0; i<hit.Length; i++) {
				if(hit[i].collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
					hitter = hit [i];
			}
			// se ho colpito me stesso
			hitMe = hitter.transform.GetComponent<mappamondoReset>();
			// The token is checked again here because Start checks it only once, and the puzzle
			// may have been solved since.
			if(hitMe is mappamondoReset && hitMe.transform.GetInstanceID()==myinst && GameKeys.Valuei(master.minigameToken)==0) {
				// playsnd
				noclick = true;
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				rende.enabled = true;
				master.gameReset();
				Invoke ("callBack", 0.1f);
			}
		}
	}
	
	/// <summary>
	/// Also clears noclick, so noclick together with this 0.1 s delay limits resets to one per tap.
	/// </summary>
	void callBack()
	{
		rende.enabled = false;
		noclick = false;
	}
	
	public void OnLeaveScene(object source, SYLADOREvent e)
	{
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
