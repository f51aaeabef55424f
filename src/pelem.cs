/*
 * Models one segment of a pipe network that fills as a chain. Fill stamps the segment with a
 * rising shared order value, grows its sprite, then fills linked segments; DeFill empties it along
 * with every linked segment stamped later. Switch segments (isDeriv) stay full size, feed only the
 * link selected by canal, and let taps change that choice, refilling the new branch. A walked
 * value of 0 marks a segment as empty. Fill and DeFill disable tapping through pelemM until 0.2
 * seconds after they finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SYLADOR;

public class pelem : MonoBehaviour {
	public float derivScale = 1.0f;

	public bool isStarter;
	public bool allOpen;
	public bool isLast;
	public bool isGoal;
	public bool isDeriv;
	public bool isPressure;

	public pelem deFlate;
	public int derivOrder;

	public List<pelem> linked = new List<pelem>();

	[HideInInspector]
	public float walked = 0f;
	[HideInInspector]
	public float childWalk = 0f;
	[HideInInspector]
	public int canal = 0;
	[HideInInspector]
	public int ista;

	float lerpV;
	bool nomore;
	bool newfillPoint;
	bool nocollision;
	bool alreadyPopin;
	bool noclick;
	bool slowDefill;
	
	Transform trn;
	SpriteRenderer rende;
	Material oldMat;
	int oldSort;
	RaycastHit2D hitter;
	RaycastHit2D[] hit;
	pelem hitMe;

	void Awake() {
		rende = GetComponent<SpriteRenderer>();
		oldMat = rende.sharedMaterial;
		oldMat.color = Color.white;
		oldSort = rende.sortingOrder;
		nocollision = false;
		alreadyPopin = false;
	}

	public void startFlow() {
		if (alreadyPopin) return;
		alreadyPopin = true;
		nocollision = true;
		if (isDeriv) {
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
		if (isStarter) {
			newfillPoint = true;
			Fill(this);
		}
	}

	void Start () {
		trn = transform;
		ista = trn.GetInstanceID();
		// Zero height hides a pipe until doFill grows it.
		trn.localScale = new Vector3(1f, 0f, 1f);
		if (isDeriv) {
			rende.sharedMaterial = oldMat;
			rende.sprite = pelemM.switchStart;
			rende.sortingOrder = derivOrder;
			gameObject.AddComponent<CircleCollider2D>();
			trn.localScale = new Vector3(1f, 1f, 1f) * derivScale;
			// -1 means no branch is chosen yet, so a switch feeds nothing until it is tapped.
			canal = -1;			
		}
		if (!isDeriv) {
			rende.sharedMaterial = pelemM.materiale;
			rende.sortingOrder = oldSort;
		}
	}
	
	public void Fill (pelem padre) {
		pelemM.pelMaster.annullaPelTap();
		if (!isStarter && !isDeriv) {
			trn.localEulerAngles = rotazioneVerso(padre.trn.position).eulerAngles;
		}
		// walked records fill order: with inc 0.1, the starter gets 0.1, its first child 0.2, and
		// so on; padre.childWalk remembers the stamp of the child it last fed.
		pelemM.walkn+=pelemM.inc;
		walked = pelemM.walkn;
		padre.childWalk = walked;
		StartCoroutine("doFill");
	}

	IEnumerator doFill () {
		lerpV = 0f;
		// lerpV grows by speedV per second, so the pipe reaches full height after 1/speedV
		// seconds.
		while (lerpV < 1f) {
			lerpV += Time.deltaTime*pelemM.speedV;
			if (!isDeriv) {
				trn.localScale = Vector3.Lerp(new Vector3(1f, 0f, 1f), new Vector3(1f, 1f, 1f), lerpV);
			}
			yield return new WaitForEndOfFrame();
		}
		
		if (isPressure) {
			GameKeys.Set("agoA_grafica", "0", "value");
			GameKeys.Set("agoB_grafica", "1", "value");
		}
		if (isGoal && deFlate != null) {
			deFlate.DeFill(true);
		}
		
		if (!isDeriv) {			
			// Without allOpen, only the first empty link continues the flow; with it, every empty
			// link is filled.
			if (!allOpen) {
				nomore = true;
				for (int i=0; i<linked.Count; i++) {
					if (linked[i].walked == 0f) {
						canal = i;
						nomore = false;
						break;
					}
				}
				if (!nomore) {
					linked[canal].Fill(this);
				}
			} else {
				linked.ForEach(myLink => {
					if (myLink.walked == 0f) {
						myLink.Fill(this);
					}
				});
			}
		} else {
			if (canal != -1 && linked[canal].walked == 0f) {
				linked[canal].Fill(this);
			}
		}
		
		pelemM.pelMaster.consentiPelTap();
		StopCoroutine("doFill");
	}

	public void DeFill (bool slow = false) {
		pelemM.pelMaster.annullaPelTap();
		slowDefill = slow;
		StartCoroutine("doDeFill");
	}

	IEnumerator doDeFill() {
		if (!isDeriv) {
			if (!slowDefill) {
				trn.localScale = new Vector3(1f, 0f, 1f);
			} else {
				lerpV = 1f;
				while (lerpV >= 0f) {
					lerpV -= Time.deltaTime*pelemM.speedV;
					trn.localScale = Vector3.Lerp(new Vector3(1f, 0f, 1f), new Vector3(1f, 1f, 1f), lerpV);
					yield return new WaitForEndOfFrame();
				}
			}
		}

		if (isPressure) {
			GameKeys.Set("agoA_grafica", "1", "value");
			GameKeys.Set("agoB_grafica", "0", "value");
			GameKeys.Set("valvolina_tubi", "1", "value");
		}

		if (isLast) {
			pelemM.suonoFlusso.slStop();
			GameKeys.Set("minigame_tubi_completo", "1", "value");
		}
		for (int i=0; i<linked.Count; i++) {
			// Only links stamped later than this segment are downstream, so the drain never
			// travels back toward the source.
			if (linked[i].walked > walked && linked[i].walked != 0f) {
				linked[i].DeFill(slowDefill);
			}
		}
		walked = 0f;
		pelemM.pelMaster.consentiPelTap();
		StopCoroutine("doDeFill");
		yield return new WaitForEndOfFrame();
	}

	public void OnTap(TapGesture gesture) {
		if (gC.overlayOps || sC.noInput || gC.guiOps) return;
		if (pelemM.pelCanTap) { 
			hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
			if (hit.Length == 0) return;
			hitter = hit[0];
			foreach (RaycastHit2D it in hit) {
				if (it.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
					hitter = it;
				}
			}
			hitMe = hitter.transform.GetComponent<pelem>();
			if (hitMe is pelem && hitMe.ista == ista)  {
				noclick = true;
				if (isDeriv && !allOpen) {
					pelemM.suonoManovella.slPlay(0.9f, 1.1f);
					if (walked != 0f) {
						if (canal != -1) {
							for (int i=0; i<linked.Count; i++) {
								// Drains the branch this switch fed last, found by matching the
								// stamp stored in childWalk.
								if (linked[i].walked == childWalk) {
									linked[i].DeFill(slowDefill);
									break;
								}
							}
						}
						// canal advances cyclically to the next empty link: with 3 links and canal
						// 2, it wraps to 0.
						if (canal == -1) canal = 0;
						for (int i=0; i<linked.Count; i++) {
							canal++;
							if (canal >= linked.Count) canal = 0;
							if (linked [canal].walked == 0f) {
								rende.sprite = pelemM.switchDirection;
								// Turns the switch toward the chosen link, offset by 180 degrees.
								trn.localEulerAngles = rotazioneVerso(linked[canal].trn.position).eulerAngles - new Vector3(0f, 0f, 180f);
								linked[canal].Fill(this);
								break;
							}
						}
					} else {
						canal++;
						if (canal >= linked.Count) canal = 0;
						rende.sprite = pelemM.switchDirection;
						trn.localEulerAngles = rotazioneVerso(linked[canal].trn.position).eulerAngles - new Vector3(0f, 0f, 180f);
					}
				}
				pelemM.pelMaster.consentiPelTap();
			}
		}
	}

	void clickPickOff () {
		noclick = false;
	}

	Quaternion rotazioneVerso (Vector3 val) {
		// Example: a target straight above gives an angle of 90 degrees around the Z axis.
		Vector3 diff = val - trn.position;
		float angolo = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		return Quaternion.AngleAxis(angolo, Vector3.forward);
	}

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}
}
