using UnityEngine;
using System.Globalization;
using System;
using System.Collections.Generic;
using System.Linq;
using SYLADOR;

/// <summary>
/// Hint definition loaded from a cmlData node of type "Hint" and written back by ToCmlData so its
/// status is saved with the game keys.
/// </summary>
public class Hint {
	public enum Status {
		open,
		closed,
		complete
	}

	// campi che conterranno i valori attualmente in memoria
	public int id;
	/// <summary>
	/// Kept as text so it round-trips through cmlData unchanged; SetStatus writes one of the Status
	/// names.
	/// </summary>
	public string status;
	public string location;
	public List<Requirements> requirements;
	public Requirements closeup;
	public List<string> sparkling;
    public List<string> gates;
    public List<FromToSparkle> fromToSparkling;

    public string onLocationMessage;
    public string onWrongLocationMessage;

    /// <summary>
    /// -1 from the parameterless constructor means there is no follow-up hint to unlock.
    /// </summary>
    public int unlockHintbyID;

    // dati registrati in data, per poter sfruttare la registrazione della save e post
	
	/* dati iniziali (dato type = Hint)
	hId : id  // identificativo progressivo dell'hint
	value : status // stato visuile dell'hint (open,closed,completed)
	loc : location // location in cui mostrare l'hint (se la stessa deve essere aperta, altrimenti gli effetti non son visibili)
	rqr : requirements (set di chiavi +valori da verificare; chiave=val,chiave=val)
	closeup : [opzionale] ente su cui centrare la vista
	sprk : sparkling (chiavi enti da evidenziare, separati da virgola,)
	gates : gates (chiavi enti primari, separati da virgola,)
	sprkFromTo : fromToSparkling (chiavi enti fromToSparkling, tel1>tel2,tel3>tel2,tel1>tel3)
	rloc : messaggio inviato al giocatore se aperto nella locazione corretta
	wloc : messaggio inviato al giocatore se aperto in locazione sbagliata
	nextHintId: id dell'indizio da sbloccare al termine di questo indizio
	DATA_TYPE: Hint
	*/ 


	// contruttori	
	public Hint() {
        id = 0;
        status = Hint.Status.closed.ToString();
		location = string.Empty;
        requirements = new List<Requirements>();
        closeup = new Requirements();
        sparkling = new List<string>();
        gates = new List<string>();
        fromToSparkling = new List<FromToSparkle>();
        onLocationMessage = string.Empty;
        onWrongLocationMessage = string.Empty;
        unlockHintbyID = -1;
	}


    // crea il singolo item con un cmlData prestampato
	public Hint(cmlData data) {
        this.id = data.Int("hId");
        this.status = data.String("value");
        this.location = data.String("loc");
        this.requirements = Requirements.Parse(data.String("rqr"));
        
        // An empty closeup leaves the field at its default, so closeup.key can be null and
        // ToCmlData checks for that.
        string closeup = data.String("closeup");
        if (closeup != string.Empty)
            this.closeup = Requirements.Parse(closeup)[0];
       
        // Commas and spaces both separate ids, so "a, b" and "a b" both give two entries and empty
        // pieces are dropped.
        this.sparkling = data.String("sprk").Split(new char[]{',',' '}, StringSplitOptions.RemoveEmptyEntries).ToList();
        this.gates = data.String("gates").Split(new char[]{',',' '}, StringSplitOptions.RemoveEmptyEntries).ToList();
        this.fromToSparkling = FromToSparkle.Parse(data.String("sprkFromTo"));
       
        this.onLocationMessage = data.String("rloc");
        this.onWrongLocationMessage = data.String("wloc");
        this.unlockHintbyID = data.Int("nextHintId");
    }

    /// <summary>
    /// Restituisce false se almeno un requisito è già soddisfatto esattamente, altrimenti true
    /// </summary>
    public bool RequirementsSatisfied() {
        // A requirement is met when the key's value is exactly the stored number, and any single
        // match makes this return false; a value that is not a number makes float.Parse throw.
        foreach (Requirements r in requirements) { if (GameKeys.HasExactly(r.key, float.Parse(r.value,CultureInfo.InvariantCulture),"value")) return false; }
        return true;
    }


    /// <summary>
    /// Fa lampeggiare una a una tutti gli ids dell'hint indizio fornito
    /// </summary>
    public void Sparkle(bool silente=false) {
        // In silent mode nothing is highlighted, only the hint's location is recorded in
        // gC.sceneNextHelp.
        if (silente) {
            gC.sceneNextHelp = this.location;
            return;
        }

        // controllo se è possibile invocare la clessidra per far cambiare ambientazione per mostrare l'hint in altra locazione
        if ((location!= Application.loadedLevelName) && (location != string.Empty)) {
            // controllo se ho una clessidra in giro
            if (SparkleClock()) return;
            SparkleGates(location);
        }

        foreach (string idtoSparkle in sparkling) {
            foreach (ente e in sC.enti) {                
                // Objects whose "value" key is 0 are skipped, so hidden or already collected
                // objects are never highlighted.
                if (e.id==idtoSparkle && GameKeys.Valuei(e.id,"value") != 0) {
					e.standOut();
					// Inventory items do not start the help cooldown; only scene objects do.
					if( e.tipo != dt.tp.ITM ) {
						gC.gControl.helpCooldownStart();
					}
                }
            }
        }

        // trasformo fromToSparkling in tuple di slot prendendole dall'inventario
        List<slot> invSlots = gC.gControl.invScrl.GetComponentsInChildren<slot>().ToList();

        // With several pairs, the first source slot sets the scroll position and each later source
        // is moved to the next ZOrder, so all sources end up side by side in the visible part of
        // the inventory.
        bool setPosPrima = false;
        int nZOrd = -1;
        foreach (FromToSparkle v in fromToSparkling) {
            slot sSlot = null, dSlot = null;
            ente dEnte = null;
            // If several objects share the id, the last match wins.
            foreach (ente e in sC.enti) { 
                if (e.id == v.to) {
                    dEnte = e;
                }
            }	
            
            foreach (slot s in invSlots) {                              
                if (s.id == v.from) {
                    sSlot = s;
                }
                if (s.id == v.to) {
                    dSlot = s;
                }

            }            
            // A pair whose source is not in the inventory is ignored.
            if (sSlot != null) {
                if ( fromToSparkling.Count > 1 ) { // se è uno da ancLlare non mi serve lo scroll
                    if (!setPosPrima) {
                        setPosPrima = true;
                        nZOrd = sSlot.me.ZOrder;
                        gC.gControl.invScrollToPos(nZOrd+1);
                    } else {
                        ++nZOrd;
                        sSlot.me.ZOrder = nZOrd;
                    }
                }
                // Destination order: an inventory slot first, then a visible scene object, then
                // the "combiner" keyword.
                if (dSlot != null) {
                    gC.gControl.helpCooldownStart();
                    ente.standOutFromTo(sSlot, dSlot);
                } else if (dEnte != null && GameKeys.Valuei(dEnte.id, "value") != 0) {
                    gC.gControl.helpCooldownStart();
                    // A single pair still scrolls, but only when its target is in the scene.
                    if ( fromToSparkling.Count == 1 ) { // se è uno da ancLare non mi serve lo scroll
                        gC.gControl.invScrollToPos(sSlot.me.ZOrder + 1);
                    }
                    ente.standOutFromTo(sSlot, dEnte);
                } else if (v.to == "combiner") {
                    gC.gControl.helpCooldownStart();
                    ente.standOutFromToCombiner(sSlot);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when one of the gates matches the "clock" field of the current level's
    /// node.
    /// </summary>
    public bool SparkleClock() {
        foreach (string g in gates) { 
            if (g==GameKeys.GetFirstNodeOfType(Application.loadedLevelName).String("clock")) {
                // Assumes an object named "clock_btn" exists in the scene; otherwise helpobj is
                // null and this throws.
                GameObject helpobj = GameObject.Find("clock_btn");
                ente.standOut(helpobj.transform.position);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Highlights the gates in the scene, then falls back to the back button and a zoom on the
    /// destination.
    /// </summary>
    public void SparkleGates(string locazione) {
        bool gateInScene = false;
        bool shortRoute = false;
        foreach (string gate in gates) {
            foreach (ente e in sC.enti) {
                if (e.id == gate) {
                    e.standOut();
                    // Set when a gate object is found in the current scene: no back-button
                    // fallback is needed then.
                    gateInScene = true;
                    if ((shortRoute==false) &&(GameKeys.Value(gate,"dest")==locazione))
                        shortRoute=true;

                    // Stops after the first object that matches this gate, then moves on to the
                    // next gate.
                    break;
                }
            }
        }

        // No gate in the scene: the back button is shown and the level's day or night destination
        // decides whether this is a short route.
        if (gateInScene == false) {
            gC.gControl.backButtonShowHelp();
            if ( shortRoute == false ) {

                // daystate 1 reads the "destd" field; any other value reads "destn".
                if (GameKeys.Valuei("daystate","value")==1) {
                    if (GameKeys.Value(Application.loadedLevelName,"destd")==locazione)
                        shortRoute=true;
                } else {
                    if (GameKeys.Value(Application.loadedLevelName,"destn")==locazione)
                        shortRoute=true;
                }
            }
        }     

        if (shortRoute==false) {                      
            // Zooms in only when scenaDayInfo knows the location, that is, when it does not return
            // -1.
            if (gC.gControl.scenaDayInfo(locazione)!=-1) {				
				gC.gControl.helpZoomIn(locazione);	
            }
        }
    }

	
	/// <summary>
	/// Imposta la stato
	/// </summary>
	/// <param name="stat">tipo di stato.</param>
	public void SetStatus(Hint.Status stat) {
		this.status = stat.ToString ();
	}
	
	
	
	/// <summary>
	/// Conversione a CmlData, utile per la gestione automatizzata
	/// </summary>
	public cmlData ToCmlData() {
		cmlData crudeData = new cmlData (this.id);
        crudeData.data_type = "Hint";
		crudeData.Set("hId",this.id.ToString());
		crudeData.Set ("value",this.status);
		crudeData.Set ("loc",this.location);

        string rqr_acc = string.Empty;
        // Requirements with an empty key are dropped; the trailing comma is trimmed below, so the
        // output is "k1=v1,k2=v2".
        foreach (Requirements v in this.requirements.Where(x => x.key != string.Empty)) {
            rqr_acc += v.key + "=" + v.value+",";
        }
        if (rqr_acc.Length != 0)
            rqr_acc = rqr_acc.Substring(0, rqr_acc.Length - 1);

        crudeData.Set("rqr", rqr_acc);


        string cUp = string.Empty;
        if (this.closeup.key!=null && this.closeup.key!=string.Empty) {            
            cUp = this.closeup.key + "=" + this.closeup.value;
        }
        crudeData.Set("closeup", cUp);

        // Empty lists are not written, so the node keeps whatever "sprk" or "gates" text it
        // already had.
        if (sparkling.Count != 0) crudeData.Set("sprk", sparkling.Aggregate((string s1, string s2) => s1 + "," + s2));
        if (gates.Count != 0) crudeData.Set("gates", gates.Aggregate((string s1, string s2) => s1 + "," + s2));

        string fromToText = string.Empty;
        // Serialized as "a>b,c>d", the same format FromToSparkle.Parse reads back.
        foreach (FromToSparkle v in fromToSparkling.Where(x => x.from != string.Empty)) {
            fromToText = fromToText + v.from + ">" + v.to + ",";
        }
        if (fromToText.Length != 0)
            fromToText = fromToText.Substring(0,fromToText.Length - 1);

        crudeData.Set("sprkFromTo", fromToText);

        crudeData.Set("rloc",this.onLocationMessage);
        crudeData.Set("wloc",this.onWrongLocationMessage);
        crudeData.Set("nextHintId", this.unlockHintbyID.ToString());
				
		return crudeData;
	}
	
	
}
 
	/// <summary>
	/// Pair for a guided move from an inventory item (from) to a slot, a scene object or the
	/// combiner (to).
	/// </summary>
	public struct FromToSparkle {
			public string from;
			public string to;
			public FromToSparkle(string _from, string _to) {
				from = _from;
				to = _to;
			}
            // trasforma una stringa in lista di fromToSparkle, 
            // formato stringa: tel1>comb1 tel2>tel3, hel3>gmg ecc. Oppure tel1>comb1
			public static List<FromToSparkle> Parse(string s) {
				string[] segments = s.Split(',');
				List<FromToSparkle> result = new List<FromToSparkle> ();
                for (int i = 0; i < segments.Length; i++) {
                    // Spaces also split, so "a > b" parses as well; any piece that does not give
                    // exactly two parts is dropped without notice.
                    string[] param = segments[i].Split(new char[]{'>', ' '}, System.StringSplitOptions.RemoveEmptyEntries);
                    if (param.Length == 2)
					    result.Add(new FromToSparkle(param[0],param[1]));
				}
				return result;
			}
	}
public struct Requirements {
	public string key;
	public string value;
			public Requirements(string k, string v) { key = k; value = v; }
            // trasforma una stringa in lista di requisiti, formato stringa: k1=val0,k2=val0,k3=val0 ecc
            public static List<Requirements> Parse(string s) {
				string[] segments = s.Split(',');
                List<Requirements> result = new List<Requirements>();
                for (int i = 0; i < segments.Length; i++) {
                    // Any piece that is not exactly one key and one value, for example "k=" or
                    // "k=a b", is dropped; an empty string gives an empty list.
                    string[] param = segments[i].Split(new char[] { '=', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    if (param.Length == 2)
                        result.Add(new Requirements(param[0], param[1]));
				}
                return result;
			}
    }
