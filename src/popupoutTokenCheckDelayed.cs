/*
 * On popUpOut, after ritardo seconds, writes valore into field nomeCampo of nomeToken; with
 * nomeTokenCheck set, only if its nomeCampoCheck field equals valoreCheck. The check runs when
 * popUpOut is called, not when the delay ends.
 */
using UnityEngine;
   
public class popupoutTokenCheckDelayed : MonoBehaviour
{
    public string nomeTokenCheck;
    public string nomeCampoCheck;
    public string valoreCheck;
    public string nomeToken;
    public string nomeCampo;
    public string valore; 
    public float ritardo;     

    public void popUpOut()
    {                
        if(nomeTokenCheck == string.Empty)
        {                  
           Invoke("esegui",ritardo);
        }
        else
        {            
            if(UDEA.GameKeys.Value(nomeTokenCheck,nomeCampoCheck)==valoreCheck)
            {              
                Invoke("esegui",ritardo);
            }
        }        
    }    
    void esegui()
    {         
        UDEA.GameKeys.Set(nomeToken,valore,nomeCampo);
        CancelInvoke("esegui");
    }
}
