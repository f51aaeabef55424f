/*
 * On popUpOut, checks that each chiave/campo pair holds the matching valore string and, if all do,
 * writes every setChiave/setValore/setCampo triple after ritardo seconds through Invoke.
 * Mismatched check array lengths stop it at once; empty check arrays pass.
 */
using UnityEngine;

public class popUpOutMultiTokenCheck : MonoBehaviour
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
        // A negative delay is clamped to 0 here.
        if(ritardo<0)
        {
            ritardo = 0;
        }
    }

    public void popUpOut()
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
        // The set arrays are read by shared index; setChiave's length drives the loop.
        while(idx < setChiave.Length)
        {
            UDEA.GameKeys.Set(setChiave[idx],setValore[idx],setCampo[idx]);
            idx++;
        }
        CancelInvoke("doSet");
    }
}
