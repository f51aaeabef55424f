/*
 * Runs the data-driven actions held in the static Actions list. Each action is a cmlData whose sts
 * field goes from locked to open, then through busy to complete. ActionActivate opens a locked
 * action once every stp requirement holds in GameKeys. ActionComplete checks an open action's rqr
 * requirements, then performs its act commands. Requirements are comma-separated key=value pairs,
 * and a bare key means key=1. Actions must be assigned before any call, and an action's ID is used
 * as its index in the list.
 */
using SYLADOR;
using UnityEngine;
using System.Linq;
using System.Globalization;

public class aK : MonoBehaviour {

    /// <summary>
    /// Shared by every static method here; it stays null until the Actions setter is called.
    /// </summary>
    static CML _actions;

    public static CML Actions {
        get {
            return _actions;
        }

        set {
            _actions = value;
        }
    }

    /// <summary>
    /// Only a locked action changes, and an ID at or beyond Count is ignored; ActionActivate calls
    /// this after its requirement check.
    /// </summary>
    public static void ActionUnlock(int ID) {

        if (ID < Actions.Count) {
            if (Actions[ID].String("sts")=="locked") {                
                Actions[ID].Set("sts","open");
            }
        }

    }

    public static void ActionActivateAll() {

        foreach (cmlData dato in Actions) {
            ActionActivate(dato);
        }

    }

    /// <summary>
    /// One pass in list order: keys changed by one action's commands can satisfy a later action's
    /// requirements in the same pass, but an earlier action must wait for the next call.
    /// </summary>
    public static void ActionCompleteAll() {
        foreach (cmlData dato in Actions) {
            ActionComplete(dato);
        }
    }

    /// <summary>
    /// Funzione per l stato di action da "locked" a "open"
    /// </summary>
    /// <param name="action">Chiave da verificare.</param>
    public static bool ActionActivate(cmlData action) {

        if (action.String("sts")!="locked")
            return false;
        
		bool allCompleted = true;
		string rqrString = action.String ("stp");
		// An empty stp leaves allCompleted true, so the action unlocks with no checks.
		if (rqrString != string.Empty) {
			
			string[] posts = rqrString.Split(new char[]{','});
			foreach( string req in posts ) {
				// se non è specificato il valore allora imposto a 1
				string pair = (req.IndexOf("=")<0 ? req + "=1" : req);
				// Example: "door, lamp=2" yields door=1 and lamp=2, with the surrounding spaces
				// trimmed.
				string[] parts = pair.Split(new char[]{'='});
				string key = parts[0].Trim();
				int value = -1;
				// TryParse writes 0 on failure, so a non-numeric value becomes 0; a literal -1 is
				// also turned into 0 below.
				int.TryParse(parts[1].Trim(),out value);
				if (value == -1)
					value=0;

				// The loop does not stop at the first unmet key; every pair is still checked.
				if (GameKeys.DoesNotHave(key, value,"value")) allCompleted = false;
				
			}
			
		}

		if (allCompleted == false)
			return false;

        ActionUnlock(action.ID);    
		return true;

    }

    /// <summary>
    /// Esecuzione dell'action da "open" a "complete"
    /// <param name="action">Action da portare a conclusione.</param>
    /// </summary>
	/// 
    public static bool ActionComplete(cmlData action) {

        try {


		
			if(action.String ("sts") != "open")
				return false;

			bool allCompleted = true;
			string rqrString = action.String ("rqr");
			// Unlike stp, an empty rqr throws ActionSenzaRequire, which is caught below, so the
			// action stays open and false is returned.
			if (rqrString != string.Empty) {

				string[] posts = rqrString.Split(new char[]{','});
				foreach( string req in posts ) {
					// se non è specificato il valore allora imposto a 1
					string pair = (req.IndexOf("=")<0 ? req + "=1" : req);
					string[] parts = pair.Split(new char[]{'='});
					string key = parts[0].Trim();
					int value = -1;
					int.TryParse(parts[1].Trim(),out value);
					if (value == -1)
						value=0;

					if (GameKeys.DoesNotHave(key, value,"value")) allCompleted = false;

				}

			} else
				throw new ActionSenzaRequire (action.String("id"));

			if (allCompleted == false)
				return false;

			// un comando che non ha tre parole fa fallire l'action prima che ne sia eseguito alcuno
			if (action.String ("act") != string.Empty && action.String ("act").Split(new char[]{','}).Any(c => c.Trim().Split(new char[]{' '}).Length != 3))
				throw new ActionPerformError (action.String("id"));

			// cambio stato dell'action, perchè per buona regola non dovrebbe essere richiamata prima di conclusa
			Actions [action.ID].Set ("sts", "busy");

			// Commands run in order, each seeing the key changes made before it; a float.Parse or
			// int.Parse failure is not caught here and leaves the action busy, with earlier
			// commands already applied.
			string actString = action.String ("act");
			if (actString != string.Empty) {

				string[] posts = actString.Split(new char[]{','});
				foreach( string cmd in posts ) {
					// (settare valori con lo spazio, altrimenti il valore viene fallaciato)
					string[] bits = cmd.Trim().Split(new char[]{' '});
					if( bits.Length != 3 ) {
						throw new ActionPerformError (action.String("id"));
					} else {

						switch(bits[0]) {
						case "+":
							// Example: "+ coins 2" adds 2 to the value field of coins; numbers use
							// the invariant culture, so the decimal separator is a dot.
							GameKeys.Add(bits[1],float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
							break;
						case "-":
							GameKeys.Subtract(bits[1],float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
							break;
						case "=":
							GameKeys.Setf(bits[1], float.Parse(bits[2],CultureInfo.InvariantCulture),"value");
							break;
						case "sound":
							// Every ente whose id matches and that has a sound is prepared with
							// the float from bits[2].
							foreach(ente e in sC.enti) {
								if(e.id==bits[1] && e.entSound!=null) {
									e.preparePlaySound(float.Parse(bits[2],CultureInfo.InvariantCulture));
								}
							}
							break;
						case "closeup":
							switch(bits[1]) {
							case "last":
								if (sC.lastSelection!=null && sC.lastSelection is ente){
									sC.lastSelection.externalCloseLastCloseUp(float.Parse(bits[2],CultureInfo.InvariantCulture));
								}
								break;
							}
							break;
						case "pdiario":
							switch(bits[1]) {
							case "add":
								gC.gControl.addToDiary(bits[2],true);
								break;
							}
							break;
						case "itm":
							switch(bits[1]) {
							case "bck":
								// If an inventory slot is being dragged, its drag ends and
								// currentSlot is cleared; otherwise the ente whose id equals the
								// carrier key's value goes back to its previous position.
								if(bits[2]=="carrier") {
									if(sC.currentSlot!=null) {
										sC.currentSlot.OnDragEnded(-1f);
										sC.currentSlot = null;
									} else {
										foreach(ente e in sC.enti) {
											if (e.id==GameKeys.Value("carrier","value")) {
												// se non è venuta dall'inventario ritorno alla pos precedente
												e.posBack();
												break;
											}
											
										}
									}
									
									
								}
								break;
							case "rim":
								gC.gControl.slotRemove(bits[2]);
								break;
							}
							break;
						case "mfield":
							// bits[1] is key@field; "*" clears the field, otherwise @ becomes a
							// comma and # a space, so "mfield door@state open#now" stores "open
							// now". Without two parts nothing is set.
							string[] mfPars = bits[1].Trim().Split(new char[]{'@', ' '},System.StringSplitOptions.RemoveEmptyEntries);
							if(mfPars.Length==2) {
								if(bits[2]=="*") {
									 GameKeys.Set(mfPars[0],string.Empty,mfPars[1]);
								} else {
									// si utilizzano questi due simboli per inserire virgole o spazi se no tutto viene gestito come un array
									// bug grave fatto l'altra volta
									string valu = bits[2].Replace('@',','); 
									valu = valu.Replace('#',' ');
									GameKeys.Set(mfPars[0],valu,mfPars[1]);
								}
							}
							
							break;

						case "snotify":
							gC.gControl.ttx.showTextDelay(babel.trd( bits[2]),float.Parse(bits[1],CultureInfo.InvariantCulture));
							break;
						case "snotifytut":
							gC.gControl.ttx.showText(babel.trd(bits[1]),"helpback");
							break;
						case "mscore":
							switch(bits[1]) {
							case "clue":
								sC.mM.mGetin(int.Parse(bits[2]),true);
								break;
							case "fadeto":
								sC.mM.mGetin(int.Parse(bits[2]),false);
							break;
							case "pause":
								sC.mM.mPause();
							break;
							case "replay":
								sC.mM.mContinue();
								break;

							}
							break;
						case "zoom":
							switch(bits[1]) {
							case "min":
								sC.screenController.setMinZoomDelayed(float.Parse(bits[2],CultureInfo.InvariantCulture));
								break;
							case "max":
								sC.screenController.setMaxZoomDelayed(float.Parse(bits[2],CultureInfo.InvariantCulture));
								break;
							case "auto":
								if(bits[2]!="out") {
									foreach(ente e in sC.enti)
									{
										if(e.id==bits[2]) {
											sC.screenController.autoPinchIn(e.trn.position+e.hOff*sC.currentSceneScaleFactor*sC.clupScale);
											break;
										}
									}
									
								} else {
									sC.screenController.autoPinchOut();
								}
								break;
							}
							break;
						case "tutor":
							switch(bits[1]) {
							case "open":
								gC.gControl.showTutoBox(docet.tutor(bits[2]));
								break;
							case "dopen":
								string[] doPar = bits[2].Trim().Split(new char[]{'@',' '},System.StringSplitOptions.RemoveEmptyEntries);
								if(doPar.Length==2) {
									float delInsecondi = -1f;
									delInsecondi = float.Parse(doPar[1],CultureInfo.InvariantCulture);
									if(delInsecondi == -1f) delInsecondi = 0f;
									gC.gControl.showTutorBoxDelayed(doPar[0],delInsecondi);
								}
								
								break;
							case "close":
								gC.gControl.hideTutoBox();
								break;
							}
							break;
						case "savgam":
							gC.gControl.salvaDati();
							break;
						default:
							break;
						}

					}

				}

			}

			// porto in stato di completato senza più azioni
			Actions [action.ID].Set ("sts", "complete");

            return true;

        } catch (ActionSenzaRequire) {
            return false;
        } catch (ActionPerformError) {
            return false;
        }
				
    }

}

/// <summary>
/// Thrown by ActionComplete for an action with an empty rqr, carrying the action's id as message.
/// </summary>
class ActionSenzaRequire : System.Exception
{
    public ActionSenzaRequire() { }
    public ActionSenzaRequire(string s) : base(s) { }
    public ActionSenzaRequire(string s, System.Exception ex) : base(s, ex) { }
}

/// <summary>
/// Thrown when an act command does not have exactly three words.
/// </summary>
class ActionPerformError : System.Exception
{
    public ActionPerformError() { }
    public ActionPerformError(string s) : base(s) { }
    public ActionPerformError(string s, System.Exception ex) : base(s, ex) { }
}
