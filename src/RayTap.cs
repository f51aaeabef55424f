/*
 * Rotates this sprite by 5 degrees when a tap hits it. Start reads the RayMaster on the parent and
 * sets up only when the token key reads 0. In that case it subscribes OnTap to the camera's
 * TapRecognizer and OnLeaveScene to AbbandonaScena, and OnLeaveScene removes both handlers. Among
 * all 2D colliders under the tap, the one whose renderer has the highest sortingOrder counts as
 * the hit.
 */
using UnityEngine;
using System.Collections;

public class RayTap : MonoBehaviour {
	private int myinst;
	private SpriteRenderer rende;
	RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private RayTap hitMe;
	private RayMaster master;
	private Transform trn;
	private float ix;
	private bool notap;
	private BoxCollider2D colli;

	void Start () {
		master = transform.parent.GetComponent<RayMaster>();
		if(SYLADOR.GameKeys.Valuei(master.token,"value")==0){
			if(SYLADOR.GameKeys.Valuei(master.tokenCheck,"value") == master.tokenCheckValue){
				notap = false;
			}else{
				notap = true;
			}
			trn = transform;
			myinst = trn.GetInstanceID();
			rende = GetComponent<SpriteRenderer>();
			colli = GetComponent<BoxCollider2D>();
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
	}
	public void OnTap(TapGesture gesture) {
		// notap is true while a rotation runs, and also from Start when the tokenCheck key did not
		// match.
		if(notap || gC.overlayOps || gC.guiOps || sC.noInput)	return;

		//METODO VELOCE con collider compound (che però non viene disegnato)
		hit = Physics2D.RaycastAll((Vector2)sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if(hit.Length == 0) return;
		hitter = hit[0];
		foreach(RaycastHit2D tp in hit){
			if( tp.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder){
				hitter = tp;
			}
		}
		hitMe = hitter.transform.GetComponent<RayTap>();
		// The keys are read again at tap time, so a token that changes to 1 after Start stops the
		// rotation.
		if(hitMe is RayTap && hitMe.transform.GetInstanceID() == myinst && SYLADOR.GameKeys.Valuei(master.token,"value") != 1 && SYLADOR.GameKeys.Valuei(master.tokenCheck,"value") == master.tokenCheckValue) { //se il click cade "dentro" uno degli oggetti
			notap = true;
			StartCoroutine("doRuota");
		}
	}
	IEnumerator doRuota() {
		float attua = trn.localEulerAngles.z;
		float dest = attua + 5f;
		ix = 0;
		// ix grows by 4 per second of frame time, so the turn lasts about a quarter second.
		while(ix<= 1){
			trn.localEulerAngles = new Vector3(trn.localEulerAngles.x, trn.localEulerAngles.y, Mathf.Lerp(attua, dest, ix));
			yield return new WaitForEndOfFrame();
			ix += Time.deltaTime * 4;
		}
		// Wraps dest back into range before the final snap, for example 357 + 5 = 362 becomes 2.
		if(dest >= 360){
			dest -=360;
		}
		trn.localEulerAngles = new Vector3(trn.localEulerAngles.x, trn.localEulerAngles.y, dest);
		yield return new WaitForEndOfFrame();
		notap = false;
		StopCoroutine("doRuota");
	}
	public void OnLeaveScene(object source,  SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
