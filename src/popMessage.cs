using UnityEngine;
//quando tutte le tmesh sono state lette...
//viene inviato un messaggio popped
//che controlla se visualizzare attraverso la tastiera qualcosa

public class popMessage : MonoBehaviour
{
    public float ritardo;
    public string msg = string.Empty;
    public string tokenControllo = string.Empty;
    
    /// <summary>
    /// With a token, the message shows only the first time: the token goes from 0 to 1 so it never
    /// repeats.
    /// </summary>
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
                if(UDEA.GameKeys.Valuei(tokenControllo,"value")==0)
                {
                    UDEA.GameKeys.Seti(tokenControllo,1,"value");           
                    gC.gControl.ttx.showTextDelay(babel.trd(msg),ritardo);
                }
            }
        }
    }
    
}
