/*
 * On popUpIn, writes every setChiave/setValore/setCampo triple after ritardo seconds, but only
 * when each chiave/campo pair currently holds its valore string. Check arrays of unequal length
 * stop it outright, and empty ones always pass.
 */
using UnityEngine;

public class popupInMultiTokenCheck : MonoBehaviour
{
    public string[] chiave;
    public string[] campo;
    public string[] valore;   

    public string[] setChiave;
    public string[] setCampo;
    public string[] setValore;    

    public float ritardo;

    int idx = 0;    

    void Start()
    {
        // Start turns a negative ritardo into 0 before any Invoke uses it.
        if(ritardo<0)
        {
            ritardo = 0;
        }
    }

    public void popUpIn()
    {                 
        if(campo.Length!=chiave.Length || valore.Length!=chiave.Length )
        {
            return; // il numero di chiavi, campi e valori non corrisponde
        }
        bool esito = true;
        idx = 0;
        while(idx < chiave.Length)
        {
            if(UDEA.GameKeys.Value(chiave[idx],campo[idx])!=valore[idx])
            {
                esito = false;
                break;
            }
            idx++;
        }
        if(esito)
        {
            Invoke("doSet",ritardo);
        }
    }
    void doSet()
    {         
        idx = 0;
        // setCampo and setValore need at least as many entries as setChiave.
        while(idx < setChiave.Length)
        {
            UDEA.GameKeys.Set(setChiave[idx],setValore[idx],setCampo[idx]);
            idx++;
        }
        CancelInvoke("doSet");
    }
}
