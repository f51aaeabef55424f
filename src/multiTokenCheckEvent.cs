/*
 * Sets one integer game key once several other keys all hold their expected values. At Start it
 * does nothing if the target already has its value; otherwise it checks the list and either sets
 * the target at once or waits on key-change events. settaToken and OnLeaveScene both drop the
 * subscriptions, so the handlers live until the target is set or the scene ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
   
public class multiTokenCheckEvent : MonoBehaviour
{
    public string tokenDaSettare;
    public string campoDaSettare;
    public int valoreDaSettare;

    /// <summary>
    /// The three lists are read by shared index, so entry i of each describes one condition.
    /// </summary>
    public List<string> nomiToken = new List<string>();  
    public List<string> campiToken = new List<string>();
    public List<int> valoriAttesiToken = new List<int>();   

    void Start()
    {
        if(UDEA.GameKeys.Valuei(tokenDaSettare,campoDaSettare)!=valoreDaSettare)
        {
            if(checkTokens(string.Empty))
            {
                settaToken();
            }
            else
            {
                CMLGameKeys.OnKeyEvent += OnKeyEventHappened;  
                gC.gControl.AbbandonaScena += OnLeaveScene;          
            }
        }
    }

    void settaToken()
    {
        UDEA.GameKeys.Seti(tokenDaSettare,valoreDaSettare,campoDaSettare);
        CMLGameKeys.OnKeyEvent   -= OnKeyEventHappened;    
        gC.gControl.AbbandonaScena -= OnLeaveScene;
    }

    /// <summary>
    /// True only when every listed key except those named esclusione holds its expected value; an
    /// empty list gives true, and string.Empty checks all entries.
    /// </summary>
    bool checkTokens(string esclusione)
    {
        bool esito = true;
        for(int i = 0; i<nomiToken.Count; i++)
        {
            if(nomiToken[i]!=esclusione)
            {
                if(UDEA.GameKeys.Valuei(nomiToken[i],campiToken[i])!=valoriAttesiToken[i])
                {
                    esito = false;
                    break;
                }
            }
        }               
        return esito;
    }     
    
    /// <summary>
    /// The changed key is compared through the event's own data, then excluded so checkTokens reads
    /// only the other keys; IndexOf uses the first entry with that name.
    /// </summary>
    public void OnKeyEventHappened(object source, UDEAEvent e) 
    {  
        cmlData dato = source as cmlData;
        if(!nomiToken.Contains(dato.data_type)) return;
        int indice = nomiToken.IndexOf(dato.data_type);
        if(dato.Int(campiToken[indice])==valoriAttesiToken[indice])
        {
            if(checkTokens(dato.data_type))
            {  
                settaToken();  
            }
        }        
    }     

    public void OnLeaveScene(object source, UDEAEvent e)
    {
        CMLGameKeys.OnKeyEvent -= OnKeyEventHappened;  
        gC.gControl.AbbandonaScena -= OnLeaveScene;
    }
}
