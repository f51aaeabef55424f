/*
 * At Start, writes two key values only when both required key fields equal their expected strings;
 * if either check fails nothing is written.
 */
using UnityEngine;
   
public class multiTokenMultiCheck : MonoBehaviour
{
    public string require1Chiave;
    public string require1Campo;
    public string require1Valore;      

    public string require2Chiave;
    public string require2Campo;
    public string require2Valore;       

    public string chiave;
    public string campo;
    public string valore;

    public string chiave1;
    public string campo1;
    public string valore1;    

    void Start()
    {
        if(UDEA.GameKeys.Value(require1Chiave,require1Campo)==require1Valore)
        {
            if(UDEA.GameKeys.Value(require2Chiave,require2Campo)==require2Valore)
            {
                // Set takes key, value, field in that order, unlike the key, field order of Value.
                UDEA.GameKeys.Set(chiave,valore,campo);
                UDEA.GameKeys.Set(chiave1,valore1,campo1);
            }
        }
    }   
}
