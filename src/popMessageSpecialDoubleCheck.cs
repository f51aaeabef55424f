/*
 * On popped, shows msg translated by babel.trd after ritardo seconds once two keys pass. logica
 * true needs both "value" fields equal to their expected values; false needs both to differ. An
 * empty tokenControllo skips both checks and always shows, and an empty msg shows nothing.
 */
using UnityEngine;
//quando tutte le tmesh sono state lette...
//viene inviato un messaggio popped
//che controlla se visualizzare attraverso la tastiera qualcosa

public class popMessageSpecialDoubleCheck : MonoBehaviour
{
    public float ritardo; 
    public int valoreControllo;  
    public int valoreControlloB;   
    public bool logica;
    public string msg = string.Empty;
    public string tokenControllo = string.Empty;
    public string tokenControlloB = string.Empty;
    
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
                        if(UDEA.GameKeys.Valuei(tokenControlloB,"value")==valoreControlloB)
                        {
                		  gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                        }
                	}            		
            	}   
            	else
            	{
            		// With logica false one matching key suppresses the message: expected 1 and 2
            		// with stored 1 and 5 show nothing.
            		if(UDEA.GameKeys.Valuei(tokenControllo,"value")!=valoreControllo)
                	{           	
                        if(UDEA.GameKeys.Valuei(tokenControlloB,"value")!=valoreControlloB)
                        {	
                		  gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                        }
                	}
            	}            	
            }
        }
    }

   
    
}
