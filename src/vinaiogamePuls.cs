/*
 * A pouring mini-game. Each tap on this object pours one step of colour A, B or C, picked by its
 * local x: x of -1 or less gives A, 1 or more gives C, anything else gives B. The mesci coroutine
 * animates the flow line and raises the fill line, blending its colour by the share of each colour
 * poured. When the level reaches cap, the rounded shares are compared with percA to percC. A match
 * calls complete, and a mismatch empties the container through svuota. skipGame fills the
 * container to the target colour, and doSvuota empties it. If the token key is already set, Start
 * shows the finished state at once.
 */
using UnityEngine;
using System.Collections;

public class vinaiogamePuls : MonoBehaviour {
	
	public string token;				// token db
	public Transform flusso;			// linea del flusso
	public Transform spina;				// punti spine
	public Transform livello;			// punti livello
	public Transform fondo;				// punti fondo
	public Transform cima;				// punti cima
	public Transform riemp;				// punti riempimento
	public Transform bordoLivelloSX;	// lato del bordo sinistro
	public Transform bordoLivelloDX;	// lato del bordo destro
	
	public ParticleSystem part;			// sistema di particelle
	public ParticleSystem partCompletato; // sitema particelle completato
	public Color colorA;				// colore spina A
	public Color colorB;				// colore spina B
	public Color colorC;				// colore spina C
	
	public float percA;					// percentuale spina A
	public float percB;					// percentuale spina B
	public float percC;					// percentuale spina C
	public bool mostraValori = true;
	public SpriteRenderer spinaA;		// element grafico
	public SpriteRenderer spinaB;		// element grafico
	public SpriteRenderer spinaC;		// element grafico
	
	public float durataPausa = 2f;		// durata della pausa
	public float numeroStep = 10f;		// numero del livello del riempimento
	public int cifreArrotondamento = 3;	// arrotondamento
	public AudioSource suonoA;
	public AudioSource suonoB;
	public AudioSource suonoC;
	public AudioSource suonoComplete;	// audio
	
	public int livelloFlusso;			//livello del layer del flusso
	public int livelloRiempimento;		//livello del layer del riempimento
	public int livelloParticellare;		//livello del layer delle particelle
	public int livelloParticellareCompletato;	//livello del layer delle particelle completato
	
	private int myinst;
	private Transform partTrn;
	private Transform trn;
	private SpriteRenderer rende;
	private RaycastHit2D hitter;
	private RaycastHit2D[] hit;
	private vinaiogamePuls hitMe;
	private LineRenderer riempiLine;
	private LineRenderer flussoLine;
	private float vel = 4f;				// velocità
	private float incr = 0.1f;			// step
	private float ix;
	private float percLivello;			// percentuale livello
	private float valA;					// valore limite A
	private float valB;					// valore limite B
	private float valC;					// valore limite C
	private float aPercA;				// valore percentuale  A
	private float aPercB;				// valore percentuale  B
	private float aPercC;				// valore percentuale  C
	private float largRiempi;			// larghezza del contenitore
	private float cap;					// capacità
	private ente myente;
	private bool notap;					// elemento non cliccabile
	private bool indrag;				// elemento in fase di drag
	private Color oldColor;				// colore precedente
	private Color newColor;				// colore nuovo
 
	// Global Execute

	void Start() {
		// For example, numeroStep 3 with 3 digits gives incr 0.333 and cap 0.999. Rounding cap
		// lets it equal the rounded sum of pours at the full check in mesci.
		incr = 1f / numeroStep;
		incr = (float)System.Math.Round(incr, cifreArrotondamento);
		cap = incr * numeroStep;
		cap = (float)System.Math.Round(cap, cifreArrotondamento);
		myente = GetComponent<ente>();
		// Stored so that a tap can be checked against this exact object's instance ID.
		myinst = transform.GetInstanceID();
		
		trn = transform;
		rende = GetComponent<SpriteRenderer>();
		
		flussoLine = flusso.GetComponent<LineRenderer>();
		flussoLine.sortingLayerID = rende.sortingLayerID;
		flussoLine.sortingOrder = livelloFlusso;
		
		riempiLine = riemp.GetComponent<LineRenderer>();
		riempiLine.sortingLayerID = rende.sortingLayerID;
		riempiLine.sortingOrder = livelloRiempimento;
		
		partTrn = part.transform;
		
		// A key of 0 means the game is unfinished, so input handlers are attached and all counters
		// start at zero. Otherwise the container is shown already full.
		if (SYLADOR.GameKeys.Valuei(token) == 0) {
			notap = false;
			sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
			sC.cameraMain.GetComponent<DragRecognizer>().OnGesture += OnDrag;
			gC.gControl.AbbandonaScena += this.OnLeaveScene;
			part.renderer.sortingLayerID = rende.sortingLayerID;
			part.renderer.sortingOrder = livelloParticellare;
			
			partCompletato.renderer.sortingLayerID = rende.sortingLayerID;
			partCompletato.renderer.sortingOrder = livelloParticellareCompletato;
			percLivello = 0f;
			valA = 0f;
			valB = 0f;
			valC = 0f;
			aPercA = 0f;
			aPercB = 0f;
			aPercC = 0f;		
			indrag = false;
		} else {
			QuickComplete();
		}
	}
	
	// interazioni

	public void OnDrag(DragGesture gesture) {
		if (gC.overlayOps || sC.noInput || gC.guiOps) return;
		// indrag stays true until the drag ends, and the next tap while it is true is swallowed by
		// OnTap.
		if (gesture.Phase != ContinuousGesturePhase.Ended) {
			indrag = true;
		} else {
			indrag = false;
		}
		if (riempiLine) {
			riempiLine.SetPosition(0, fondo.localPosition);
			riempiLine.SetPosition(1, livello.localPosition);
			riempiLine.sortingLayerID = rende.sortingLayerID;
			riempiLine.sortingOrder = livelloRiempimento;
		}
	}
	
	public void OnTap(TapGesture gesture) {
		if (notap || gC.overlayOps || gC.guiOps || sC.noInput) return;
		if (indrag) {
			indrag = false;
			return;
		}
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
		if (hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D h in hit) {
			if (h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder) {
				hitter = h;
			}
		}
		hitMe = hitter.transform.GetComponent<vinaiogamePuls>();
		if (hitMe is vinaiogamePuls && (hitMe.transform.GetInstanceID() == myinst)) {
			// Tapping when one more step would exceed capacity empties the container instead. For
			// example, with incr 0.1, a level of 1.0 plus 0.1 is greater than cap 1.0.
			if (percLivello + incr > cap) {
			 	StartCoroutine("svuota");
			} else {
				StartCoroutine("mesci");
			}
		}
	}
	
	// grafica

	void LateUpdate() {
		if (riempiLine == null) return;
		// Each frame the fill line's width is set to the distance between the two border points.
		largRiempi = Vector3.Distance(bordoLivelloSX.position, bordoLivelloDX.position);
		riempiLine.SetWidth(largRiempi, largRiempi);
	}
	
	// function
	
	public void doSvuota() {
		// Stops any pour in progress before emptying; the reset button calls this.
		StopAllCoroutines();
		StartCoroutine("svuota");
	}
	
	/// <summary>
	/// Blocks taps and dragging, waits durataPausa, then drops the level to fondo. The drop runs at
	/// double speed, about 1/8 s with vel 4. Finally it zeroes all amounts and shares and allows
	/// input again.
	/// </summary>
	IEnumerator svuota() {
		notap = true;
		myente.draggable = false;
		yield return new WaitForSeconds(durataPausa);
		suonoA.slStop();
		suonoB.slStop();
		suonoC.slPlay();
		
		Vector3 oldLivelloPos = livello.localPosition;
		Vector3 newLivelloPos = fondo.localPosition;
		
		riempiLine.SetPosition(0, fondo.localPosition);
		
		ix = 0f;
		while (ix <= 1f) {
			livello.localPosition = Vector3.Lerp(oldLivelloPos, newLivelloPos, ix);
			riempiLine.SetPosition(1, livello.localPosition);
			yield return new WaitForEndOfFrame();
			ix += Time.deltaTime * vel * 2f;		
		}
		
		livello.localPosition = fondo.localPosition;
		riempiLine.SetPosition(0, fondo.localPosition);
		riempiLine.SetPosition(1, fondo.localPosition);
		
		percLivello = 0f;
		valA = 0f;
		valB = 0f;
		valC = 0f;
		aPercA = 0f;
		aPercB = 0f;
		aPercC = 0f;		
		notap = false;
		myente.draggable = true;
		
		StopCoroutine("svuota");
	}
	
	IEnumerator mesci() {
		notap = true;
		myente.draggable = false;
		suonoB.slStop();
		suonoA.slPlay();
		
		// The container's local x picks the tap: x of -1 or less gives A, 1 or more gives C, and
		// anything between gives B.
		if (trn.localPosition.x <= -1f) {
			flussoLine.material.color = colorA;
			valA = valA + incr;
			spinaA.enabled = true;
		} else if (trn.localPosition.x >= 1f) {
			flussoLine.material.color = colorC;
			valC = valC + incr;
			spinaC.enabled = true;
		} else {
			flussoLine.material.color = colorB;
			valB = valB + incr;
			spinaB.enabled = true;
		}
		
		flussoLine.SetPosition(0, spina.localPosition);
		
		ix = 0f;
		while (ix <= 1f) {
			flussoLine.SetPosition(1, Vector3.Lerp(spina.localPosition, livello.localPosition, ix));
			yield return new WaitForEndOfFrame();
			// The stream extends faster as the container fills; at a level of 0.5 the speed is 1.5
			// times vel.
			ix += Time.deltaTime * (vel + percLivello * vel);		
		}
		flussoLine.SetPosition(1, livello.localPosition);
		
		disableAllSpine();
		
		percLivello = percLivello + incr;

		// Shares are amount divided by total level. For example, with incr 0.1, pouring A then B
		// gives 0.1/0.2, so aPercA and aPercB are both 0.5, and newColor is half colorA plus half
		// colorB.
		aPercA = valA / percLivello; 
		aPercA = (float)System.Math.Round(aPercA, cifreArrotondamento);
		aPercB = valB / percLivello; 
		aPercB = (float)System.Math.Round(aPercB, cifreArrotondamento);
		aPercC = valC / percLivello;
		aPercC = (float)System.Math.Round(aPercC, cifreArrotondamento);		
		
		oldColor = riempiLine.material.color;
		newColor = (aPercA * colorA) + (aPercB * colorB) + (aPercC * colorC);
		
		// On the first pour there is no earlier mix to blend from, so the new colour is used from
		// the start.
		if (percLivello <= incr) oldColor = newColor;
		
		percLivello = (float)System.Math.Round(percLivello, cifreArrotondamento);
		
		Vector3 oldLivelloPos = livello.localPosition;
		// The target height is the fraction percLivello of the way from fondo to cima.
		Vector3 newLivelloPos = Vector3.Lerp(fondo.localPosition, cima.localPosition, percLivello);
		
		part.Clear();
		partTrn.localPosition = livello.localPosition;
		part.startColor = oldColor;
		part.Play();
		
		riempiLine.SetPosition(0, fondo.localPosition);
		
		ix = 0f;
		while (ix <= 1f) {
			livello.localPosition = Vector3.Lerp(oldLivelloPos, newLivelloPos, ix);
			part.startColor = Color.Lerp(oldColor, newColor, ix);
			
			flussoLine.SetPosition(0, Vector3.Lerp(spina.localPosition, livello.localPosition, ix));
			flussoLine.SetPosition(1, livello.localPosition);
			
			riempiLine.material.color = Color.Lerp(oldColor, newColor, ix);
			riempiLine.SetPosition(1, livello.localPosition);
			partTrn.localPosition = livello.localPosition;
			yield return new WaitForEndOfFrame();
			ix += Time.deltaTime * vel;		
		}
		
		suonoA.slStop();
		suonoB.slPlay();
		part.startColor = newColor;
		riempiLine.material.color = newColor;
		livello.localPosition = newLivelloPos;
		partTrn.localPosition = livello.localPosition;
		part.Stop();
		flussoLine.SetPosition(0, livello.localPosition);
		flussoLine.SetPosition(1, livello.localPosition);
		riempiLine.SetPosition(0, fondo.localPosition);
		riempiLine.SetPosition(1, livello.localPosition);
		StopCoroutine("mesci");
		
		// Both checks use exact float equality on rounded values, so percA to percC must be values
		// the rounded shares can reach. With incr 0.333, one pour of each colour gives 0.333 for
		// each share.
		if (percLivello == cap) {
			if (aPercA == percA && aPercB == percB && aPercC == percC) {
				complete();
			} else {
				StartCoroutine("svuota");
			}
		} else {
			// If the container is not full yet, input is allowed again for the next pour.
			notap = false;
			myente.draggable = true;
		}
	}
	
	/// <summary>
	/// Marks the game done by storing 1 under token, and sets myente.tipo to dt.tp.buono.
	/// </summary>
	public void complete() {
		StopAllCoroutines();
		suonoComplete.slPlay();
		partCompletato.Play(true);
		SYLADOR.GameKeys.Seti(token, 1);
		myente.tipo = dt.tp.buono;
	}
	
	/// <summary>
	/// Blocks taps, hides the stream, and animates the fill to cima in doSkipGame, blending into
	/// the target mix of percA to percC. doSkipGame then calls complete.
	/// </summary>
	public void skipGame() {
		StopAllCoroutines();
		notap = true;
		disableAllSpine();
		part.Stop();
		flussoLine.enabled = false;
		oldColor = riempiLine.material.color;
		newColor = (percA * colorA) + (percB * colorB) + (percC * colorC);
		StartCoroutine("doSkipGame");
	}
	
	/// <summary>
	/// Reaches the same final look as a finished game, but without animation, sound or writing the
	/// key.
	/// </summary>
	void QuickComplete() {
		StopAllCoroutines();
		disableAllSpine();
		part.Stop();
		flussoLine.enabled = false;
		newColor = (percA * colorA) + (percB * colorB) + (percC * colorC);
		livello.localPosition = cima.localPosition;
		riempiLine.material.color = newColor;
		riempiLine.SetPosition(0, fondo.localPosition);
		riempiLine.SetPosition(1, livello.localPosition);
		partTrn.localPosition = livello.localPosition;
		myente.tipo = dt.tp.buono;
	}
	
	IEnumerator doSkipGame() {
		Vector3 oldLivelloPos = livello.localPosition;
		Vector3 newLivelloPos = cima.localPosition;
		
		riempiLine.SetPosition(0, fondo.localPosition);
		
		ix = 0f;
		while (ix <= 1f) {
			livello.localPosition = Vector3.Lerp(oldLivelloPos, newLivelloPos, ix);
			riempiLine.material.color = Color.Lerp(oldColor, newColor, ix);
			riempiLine.SetPosition(1, livello.localPosition);
			partTrn.localPosition = livello.localPosition;
			yield return new WaitForEndOfFrame();
			ix += Time.deltaTime * vel;		
		}
		
		suonoA.slStop();
		suonoB.slPlay();
		complete();
		StopCoroutine("doSkipGame");
	}
	
	// split

	public void OnEnable () {
		spinaA.enabled = false;
		spinaB.enabled = false;
		spinaC.enabled = false;
	}

	public void OnDisable () {
		spinaA.enabled = false;
		spinaB.enabled = false;
		spinaC.enabled = false;
	}
	
	/// <summary>
	/// Hides all three tap sprites. mesci enables one of them while it pours.
	/// </summary>
	void disableAllSpine() {
		spinaA.enabled = false;
		spinaB.enabled = false;
		spinaC.enabled = false;
	}

	// Events Manage

	public void OnLeaveScene(object source, SYLADOREvent e) {
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
		sC.cameraMain.GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		gC.gControl.AbbandonaScena -= this.OnLeaveScene;
	}
}
