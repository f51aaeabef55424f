/*
 * On scene load, shows msg translated by babel.trd after ritardo seconds; with tokenControllo set,
 * only when that key's "value" field equals valoreControllo. An empty msg shows nothing.
 */
using UnityEngine;
//per settare un messaggio all'avvio della scena

public class onLoadMessageSpecial : MonoBehaviour
{
    public float ritardo;        
    public int valoreControllo;
    public string msg = string.Empty;
    public string tokenControllo = string.Empty;

    void OnLevelWasLoaded()
    {
        if(msg!=string.Empty)
        {   
        	if(tokenControllo == string.Empty)
            {
            	gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);    
            }
        	else
            {
            	if(UDEA.GameKeys.Valuei(tokenControllo,"value")==valoreControllo)
                {           	
                	gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                }
            }
        }
    }
    
}
