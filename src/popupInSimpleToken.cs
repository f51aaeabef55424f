/*
 * On popUpIn writes valore into the campo field, "value" by default, of key chiave.
 */
using UnityEngine;

public class popupInSimpleToken : MonoBehaviour
{
    public string chiave;
    public string valore;
    public string campo = "value";

    public void popUpIn()
    {                       
        UDEA.GameKeys.Set(chiave,valore,campo);         
    }
}
