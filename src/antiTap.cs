using UnityEngine;
using System;
using SYLADOR;

/// <summary>
/// Counts taps that land on this object when it is the topmost hit; numeroTap taps in a row crack
/// the screen for durataPenale seconds.
/// </summary>
public class antiTap : MonoBehaviour {

	// questo va messo come antitap nella gestione oggetti in scena ad esempio su terreni neutri che non fanno da esca alla mousePressed
	
    int myinst;
    RaycastHit2D[] hit;
    RaycastHit2D hitter;
    antiTap hitMe;

	int contatore;

    public int numeroTap = 3;
    public float durataPenale = 6f;

    Vector3 pos;

	cmlData chiave;
	string hoName;
	string tokenName;
	bool noMoreCount;
	bool localGuiOps;

	// variabili per antiAntitap
	dfControl pansx;
	dfControl pancx;
	dfControl pandx;

	/// <summary>
	/// A count of -1 in "antitap_&lt;difficulty&gt;" disables counting, and a room that is already
	/// completed stops counting too.
	/// </summary>
	public void reSetDifficulty(cmlData dato) {
		// controllo se ha già finito questa stanza per risolvere facendo bruteforce
		
		noMoreCount = true;
		
		
		int desired_Count = dato.Int("antitap_" + dato.String("value"));
		hoName = GameKeys.Value(Application.loadedLevelName,"ho");
		if (hoName!=string.Empty)
			tokenName=hoName+"_completed";
		else
			tokenName = string.Empty;

		// Handlers are removed before being added again, so calling this twice never registers
		// them twice.
		if (desired_Count != -1) {
			sC.cameraMain.GetComponent<TapRecognizer> ().OnGesture -= OnTap;
			GameKeys.OnKeyEvent-=OnKeyEventHappened;
			gC.gControl.AbbandonaScena-= OnLeaveScene;
			
			sC.cameraMain.GetComponent<TapRecognizer> ().OnGesture += OnTap;
			gC.gControl.AbbandonaScena+= OnLeaveScene;
			GameKeys.OnKeyEvent+=OnKeyEventHappened;
			
			subscribe();
			noMoreCount=false;
		}
		
		// se token è già presente metto noMoreCount=true
		if (tokenName!=string.Empty && GameKeys.Valuei(tokenName,"value")==1)
			noMoreCount = true;
		

		// Set even when counting is off, so gC.gControl always points to the last configured
		// instance.
		gC.gControl.antiTapScript = this;

	}
    // Use this for initialization
    void Start () {
        contatore = 0;
		myinst = transform.GetInstanceID();
	
		reSetDifficulty(GameKeys.GetFirstNodeOfType("difficulty"));


		

    }


    void OnTap(TapGesture gesture) {
		// esco in casi in cui non ha senso gestire l'antitap
		if (noMoreCount || gC.overlayOps || gC.guiOps || sC.noInput || localGuiOps)
			return;

        // Vector2.zero as the direction returns every collider under the tap point.
        hit = 	Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);

        // cerco la transform visibile con hit maggiore

		if(hit.Length == 0) return;
		hitter = hit[0];
        foreach(RaycastHit2D ht in hit) {
			// The hit with the highest sortingOrder is the one on top; it assumes each collider
			// has a renderer.
			if(ht.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
                        hitter=ht;
                }

		hitMe = hitter.transform.GetComponent<antiTap>();

		// se la trasformazione con "ordine più alto" è quello con antitap, allora lo conteggio
		if (hitMe is antiTap && hitMe.transform.GetInstanceID()==myinst) {
			contatore++;
			if (contatore == numeroTap) {
				contatore = 0;
				gC.gControl.crackScreen (gesture.Position, durataPenale);		
			}
		}
	}

    void  OnKeyEventHappened(object source, SYLADOREvent e) {
        // non mi interessano le chiavi generiche, ma mi interessa l'eventuale comparsa del token di completamento della stanza, che vuol dire che il giocatore ha finito la stanza
		if (tokenName!=string.Empty) {
		
			chiave = source as cmlData;
			// Assumes the event source is a cmlData; any key event also resets the tap count
			// below.
			if(chiave.data_type == tokenName && chiave.Int("value")==1)
				noMoreCount = true;
		
		}

		// se è una chiave finora inserita per il puzzle  azzero il dispaccia tap
		contatore = 0;

    }

	// se il giocatore lascia la stanza prima di terminare il puzzle azzero il dispaccia tap
	void OnLeaveScene(object source, SYLADOREvent e) {

		unsubscribe();

		gC.gControl.antiTapScript = null;
		sC.cameraMain.GetComponent<TapRecognizer> ().OnGesture -= OnTap;
		GameKeys.OnKeyEvent-=OnKeyEventHappened;
		gC.gControl.AbbandonaScena-= OnLeaveScene;

	}

	// antiantiTap
	void subscribe() {
		// non ha senso imbastardire i dfcontrol tenendo in vita gli script alla ricerca dell'ao perso
		if (tokenName==string.Empty)
						return;
		// se ho già finito il puzzleho non servono gli eventi
		if (SYLADOR.GameKeys.Valuei (tokenName,"value") == 1)
						return;
		
		// Assumes these UI objects exist; a missing one makes this throw.
		pansx = GameObject.Find ("UI Root/panel_sx").GetComponent<dfPanel> ().GetRootContainer ();
		pandx = GameObject.Find ("UI Root/panel_dx").GetComponent<dfPanel> ().GetRootContainer ();
		pancx = GameObject.Find ("UI Root/Hidden_Panel").GetComponent<dfSprite> ().GetRootContainer ();
		
		localGuiOps = false;
		
		pansx.MouseEnter -= OnMouseDentro;
		pansx.MouseLeave -= OnMouseEsce;
		
		pandx.MouseEnter -= OnMouseDentro;
		pandx.MouseLeave -= OnMouseEsce;
		
		pancx.MouseEnter -= OnMouseDentro;
		pancx.MouseLeave -= OnMouseEsce;
		
		pansx.MouseEnter += OnMouseDentro;
		pansx.MouseLeave += OnMouseEsce;
		
		pandx.MouseEnter += OnMouseDentro;
		pandx.MouseLeave += OnMouseEsce;
		
		pancx.MouseEnter += OnMouseDentro;
		pancx.MouseLeave += OnMouseEsce;
		
	}
	
	void unsubscribe() {
		
		if (pansx != null) {
			pansx.MouseEnter -= OnMouseDentro;
			pansx.MouseLeave -= OnMouseEsce;
		}
		
		if (pandx != null) {			
			pandx.MouseEnter -= OnMouseDentro;
			pandx.MouseLeave -= OnMouseEsce;
		}
		
		if (pancx != null) {
			pancx.MouseEnter -= OnMouseDentro;
			pancx.MouseLeave -= OnMouseEsce;
		}
		
	}
	
	/// <summary>
	/// While the pointer is over a side panel, taps are not counted.
	/// </summary>
	void OnMouseDentro(dfControl ctrl, dfMouseEventArgs args) {
		
		CancelInvoke ("riprendi");
		localGuiOps = true;

		
	}
	
	void OnMouseEsce(dfControl ctrl, dfMouseEventArgs args){
		
		CancelInvoke ("riprendi");				
		// Counting resumes 0.25 s after the pointer leaves, so a tap released at the panel's edge
		// is not counted.
		Invoke("riprendi",0.25f);
		
	}
	
	void riprendi() {
		localGuiOps = false;
	}
}
