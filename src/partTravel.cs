/*
 * Flies a particle effect between two points and then reports back to the game controller. travel
 * stores the destination data and starts doTravel, which blocks input, moves the object with eased
 * interpolation and a small sideways sway, and calls partBack with the stored values at the end.
 * The object survives scene loads.
 */
using UnityEngine;
using System.Collections;

public class partTravel : MonoBehaviour
{
    public AudioSource bells;

    ParticleSystem part;
    Transform me;
    Vector3 startPos;
    Vector3 endPos;    
    int vatt;    
    int vmax;
    dfLabel label;
    gC gcon;
    string dest;

	void Awake()
	{
        DontDestroyOnLoad(transform.gameObject);
	}

    void Start()
    {
        part = GetComponent<ParticleSystem>();      
        me = transform;     
        
        particleSystem.renderer.sortingLayerName = "LAST";     

        particleSystem.renderer.sortingOrder = 100;       
    }

    public void travel(Vector3 spos, Vector3 epos, gC contr, string des, int vat, int vma, dfLabel labe)
    {      
        gcon = contr;
        vatt = vat;
        vmax = vma;
        label = labe;
        dest = des;
        startPos = new Vector3(spos.x,spos.y,0.5f);
        endPos = new Vector3(epos.x,epos.y,0.5f);   

        if(bells && !bells.isPlaying)
        { 
            bells.slPlay();        
        }           
        
        StartCoroutine("doTravel");
    }

    IEnumerator doTravel()
    {
        sC.noInput = true;
        part.Play();
        float i = 0;
        while(i<=1) 
        {           
            me.position = Vector3.Lerp(startPos,endPos,Mathf.SmoothStep(0,1,i));
            // PingPong on i/3 swings between 0 and 0.0625, so the x offset sways between +0.03125
            // and -0.03125.
            me.position = new Vector3(me.position.x + (0.03125f - Mathf.PingPong(i/3,0.0625f)),me.position.y,me.position.z);
            yield return new WaitForEndOfFrame();           
            // Speed 1.5 makes the trip last about two thirds of a second.
            i +=  Time.deltaTime * 1.5f;
        }   
        part.Stop();
                 
        sC.noInput = false;  
        StopCoroutine("doTravel");
        gcon.partBack(dest,vatt,vmax,label);      
    }    
}
