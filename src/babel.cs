using UnityEngine;
using System;

public class babel : MonoBehaviour {

	// classe statica per le traduzioni
    static CML _traduzione;

    public static CML Traduzione {
        get {
            return _traduzione;
        }

        set {
            _traduzione = value;
        }
    }

    /// <summary>
    /// Carica la stringa relativa alla chiave fornita usando l'impostazione della lingua di sistema
    /// </summary>
    /// <returns>The trd.</returns>
    /// <param name="codice">Codice.</param>
    public static string trd(string codice) {
        // "a@b" picks a random id from a to b inclusive, formatted as "l" plus six digits; for
        // example "5@7" can give "l000006".
        if (codice.Contains ("@")) {
            string[] pars = codice.Trim().Split(new char[]{'@',' '},System.StringSplitOptions.RemoveEmptyEntries);
            if(pars.Length==2){
                // Random.Range with ints excludes the upper bound, hence the +1.
                codice = "l"+UnityEngine.Random.Range(int.Parse(pars[0]),int.Parse(pars[1])+1).ToString("d6");
            } else {
                // id corrispondente a stringa vuota
                codice = "l000000";
            }
        }
        
        // richieste di traduzioni testuali utente troppo frequenti ... una sorta di analitics delle visite ai testi
        if(gC.gControl!=null)
        	gC.gControl.ttx.setCode (codice);

        // An unknown code returns an empty string.
        cmlData data = Traduzione.GetFirstNodeOfType(codice);

        if (data != null ) {
            string testo = data.String(sC.sysLang);

            // traduco in default se  non è disponibile la traduzione in lingua di sistema
            if(testo == string.Empty)
                testo =  data.String(sC.defaultLang);

            return testo;
        }            
        else 
            return string.Empty;

    }


}
