/*
 * When popped is called, shows msg translated by babel.trd after ritardo seconds. With
 * tokenControllo empty it always shows; otherwise logica true needs the key's "value" field to
 * equal valoreControllo, and false needs it to differ.
 */
using UnityEngine;
//quando tutte le tmesh sono state lette...
//viene inviato un messaggio popped
//che controlla se visualizzare attraverso la tastiera qualcosa

public class popMessageSpecial : MonoBehaviour
{
    public float ritardo;        
    public int valoreControllo;
    /// <summary>
    /// Example: valoreControllo 2 and stored value 3: logica true shows nothing, logica false shows
    /// the message.
    /// </summary>
    public bool logica;
    public string msg = string.Empty;
    public string tokenControllo = string.Empty;
    
    public void popped()
    {
        if(msg!=string.Empty)
        {   
        	if(tokenControllo == string.Empty)
            {
            	gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);    
            }
        	else
            {
            	if(logica)
            	{
            		if(UDEA.GameKeys.Valuei(tokenControllo,"value")==valoreControllo)
                	{           	
                		gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                	}            		
            	}   
            	else
            	{
            		if(UDEA.GameKeys.Valuei(tokenControllo,"value")!=valoreControllo)
                	{           	
                		gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                	}
            	}            	
            }
        }
    }
    
}
