/*
 * Plays background music over several AudioSource components on one object, switching clips on
 * measure boundaries. The last source is reserved for non-looping comment clips; the others are
 * music channels handed out by chanAvail. Awake collects the sources, clears their clips and
 * computes each clip's measure length in samples; mGetin then waits for the current measure to end
 * before starting the new clip and fading the old one. canFade works as a lock so only one fade or
 * switch runs at a time, while sorgAtt and clipAtt track the playing channel and clip.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
   
public class musicManager : MonoBehaviour
{
    /// <summary>
    /// One music entry; percVolume scales musVol for this clip only.
    /// </summary>
    [Serializable]
    public class brani
    {
         public AudioClip clip;     
         public int bpm; //battiti al minuto
         public int misura; //misura per placement	                         
         public float percVolume;
         [HideInInspector]
         public int beat; //ogni quant if frame accade il beat
         public void calculate()
         {
             // Example: a minute at 44100 Hz has 2,646,000 samples; with bpm 120 that gives
             // 22050, and with misura 4 the result is 88200. The integer division comes before
             // the multiplication, so the fraction is dropped first.
             beat = ((60 * clip.frequency) / bpm ) * misura;    
         }
    } 

    public bool dontDestroy = true;
    /// <summary>
    /// Index of the clip beginPlay starts; -1 or any value outside clips makes beginPlay do
    /// nothing.
    /// </summary>
    public int firstStart = -1;
    public brani[] clips = new brani[1];
    [HideInInspector]
    public bool hasBegun = false;
    [HideInInspector]
    public float sfxVol;
    [HideInInspector]
    public string ling;
    AudioSource[] sorgenti;
    int idx = 0;
    /// <summary>
    /// sorgAtt is the channel playing music; sorgOld is the channel being stopped during a switch
    /// and the fallback chanAvail reuses when no channel is free.
    /// </summary>
    int sorgAtt = 0;
    int sorgOld = 0;     
    int clipAtt = 0;  
    /// <summary>
    /// Measure playing when a switch was asked for; the switch coroutines wait until timeSamples /
    /// beat moves past it.
    /// </summary>
    int beatCorrente = 0;
    float musVol = 0;         
    float minVol = 0;
    /// <summary>
    /// Shared 0..1 fade progress; adding deltaTime each frame makes a fade last about one second.
    /// </summary>
    float inx = 0;
    /// <summary>
    /// False while a fade or switch is running; the public controls return early then.
    /// </summary>
    bool canFade;       

    void Awake()
    {
        if (dontDestroy)
        {      
                DontDestroyOnLoad(transform);            
        }

        sorgenti = GetComponents< AudioSource >( ); //prendo gli audiosource

        sorgenti[sorgenti.Length-1].loop = false; //l'ultima e' quella per i commenti
        // -1 means no channel has played yet; setMusicVolume checks it, but mPause, mContinue,
        // mGetin and mGetinNow index with it directly, so they need a clip to have been started
        // first.
        sorgAtt = -1;
        clearAll();
        Calculation();        
        canFade = true;
        hasBegun = false;
    } 

    public void beginPlay()
    {
        // Both bounds matter: the default -1 and indices past the array both skip playback.
        if(firstStart>=0 && firstStart < clips.Length)
        {
            playSorg(firstStart,false);
        }
    }

    public float getMusicVolume()
    {
        return musVol;
    }      

    /// <summary>
    /// Only stores the level; it reaches a source on the next playSorg or fade.
    /// </summary>
    public void setMusicVolumeOnly(float volnew)
    {        
        musVol = volnew;       
    } 

    public void setMusicVolume(float volnew)
    {  
        if(sorgAtt==-1)
        {
            return;
        }        
        musVol = volnew;       
        // Example: musVol 0.8 and percVolume 0.5 give a source volume of 0.4.
        sorgenti[sorgAtt].volume = musVol * clips[clipAtt].percVolume;
    }      

    public void mPause()
    {
        if(canFade)
        {
            if(sorgenti[sorgAtt].isPlaying)
            {
                StartCoroutine("doMPause");
            }
        }
    }
    
    /// <summary>
    /// Fades from the clip's full volume to minVol over about a second, then pauses; canFade stays
    /// false throughout, so other requests are refused.
    /// </summary>
    IEnumerator doMPause()
	{   
		canFade = false;
		inx = 0;
		while(inx <= 1.0)
		{
            sorgenti[sorgAtt].volume = Mathf.Lerp(clips[clipAtt].percVolume * musVol,minVol,inx);
            yield return new WaitForEndOfFrame();
			inx +=  Time.deltaTime;
		} 
        sorgenti[sorgAtt].Pause();
        canFade = true;
        StopCoroutine("doMPause");
	}

    public void mContinue()
    {
        if(canFade)
        {
            if(!sorgenti[sorgAtt].isPlaying)
            {
                StartCoroutine("doMContinue");
            }
        }
    }
    
    /// <summary>
    /// Restarts the paused channel at minVol and fades up to the clip's full volume.
    /// </summary>
    IEnumerator doMContinue()
	{   
		canFade = false;
        
        sorgenti[sorgAtt].volume = minVol;
        sorgenti[sorgAtt].Play();
		
        inx = 0;
		while(inx <= 1.0)
		{
            sorgenti[sorgAtt].volume = Mathf.Lerp(minVol,clips[clipAtt].percVolume * musVol,inx);
            yield return new WaitForEndOfFrame();
			inx +=  Time.deltaTime;
		} 
        canFade = true;
        StopCoroutine("doMContinue");
	}

    /// <summary>
    /// Switches at once, with no measure wait and no fade: starts newClip on a free channel, then
    /// silences and stops the old one; with salvalo the choice is stored in "currentmusic".
    /// </summary>
    public void mGetinNow(int newClip, bool salvalo = true)
    {
        if(!canFade)
        {
            return;
        }
        if(newClip == clipAtt)
        {
            return;
        }            
        if(newClip > clips.Length - 1) //out of bound
        {
            return;
        }               

        if(!sorgenti[sorgAtt].isPlaying)
        {
            StartCoroutine("doMContinue");
        }
        canFade = false;
        beatCorrente = sorgenti[sorgAtt].timeSamples / clips[clipAtt].beat;      

        if(salvalo && UDEA.GameKeys!=null)
        {
            UDEA.GameKeys.Seti("currentmusic",newClip,"value"); 
        }        

        // Saved before playSorg, which overwrites sorgAtt with the new channel.
        sorgOld = sorgAtt; 

        playSorg(newClip);   

        sorgenti[sorgOld].volume = minVol;  
        stopSorg(sorgOld);
        canFade = true;
    }

    /// <summary>
    /// Switches at the next measure boundary; asking for the current clip just resumes it. With
    /// comment true the clip plays on the reserved last source over the music, and neither
    /// "currentmusic" nor the current channel changes.
    /// </summary>
    public void mGetin(int newClip, bool comment = false)
    {      
        if(!canFade)
        {
            return;
        }      
        if(newClip > clips.Length - 1) //out of bound
        {
            return;
        }
        if(newClip == clipAtt)
        {
            mContinue();
            return;
        }      
     
        if(!sorgenti[sorgAtt].isPlaying)
        {
            StartCoroutine("doMContinue");
        }
        canFade = false;
        // Example: beat 88200 and timeSamples 200000 give measure 2; the coroutine then waits
        // until timeSamples reaches 264600.
        beatCorrente = sorgenti[sorgAtt].timeSamples / clips[clipAtt].beat;        
        
        if(!comment)
        {
            if(UDEA.GameKeys!=null)
            {
                UDEA.GameKeys.Seti("currentmusic",newClip,"value");      
            }    
            StartCoroutine("doMGetin",newClip);                
        }
        else
        {
            StartCoroutine("doMGetinComment",newClip);
        }  
    }
        
    /// <summary>
    /// Once the measure ends, starts the new clip at full volume on another channel and fades the
    /// old one to minVol before stopping it, so both sound during the fade.
    /// </summary>
    IEnumerator doMGetin(int nClip)
    {  
        while(sorgenti[sorgAtt].timeSamples / clips[clipAtt].beat == beatCorrente)
        {
            yield return 0;
        }

        sorgOld = sorgAtt; 

        playSorg(nClip);  
        
        // The fade starts from the old channel's present volume, not its nominal one.
        float oldVol = sorgenti[sorgOld].volume;
        
		inx = 0;
		while(inx <= 1.0f) // comincio a nascondere il primo
		{
            sorgenti[sorgOld].volume = Mathf.Lerp(oldVol,minVol,inx);
            yield return new WaitForEndOfFrame();
			inx +=  Time.deltaTime;
		}         

        stopSorg(sorgOld);
        canFade = true;
        StopCoroutine("doMGetin");
    }

    IEnumerator doMGetinComment(int nClip)
    {  
        while(sorgenti[sorgAtt].timeSamples / clips[clipAtt].beat == beatCorrente)
        {
            yield return 0;
        }      
        playSorg(nClip,true);          
        canFade = true;
        StopCoroutine("doMGetinComment");
    }

    /// <summary>
    /// Music clips go to the channel chanAvail picks and become current; comment clips go to the
    /// last source and leave sorgAtt and clipAtt unchanged.
    /// </summary>
    void playSorg(int val, bool comment = false)
    {
        int targ;        
        if(!comment)
        {
            targ = sorgAtt = chanAvail();
            clipAtt = val;
        }
        else
        {            
            targ = sorgenti.Length - 1; //l'ultimo canale e' quello dei commenti
        }      
        sorgenti[targ].clip = clips[val].clip;  
        sorgenti[targ].volume = musVol * clips[val].percVolume;       
        sorgenti[targ].Play( );   
        hasBegun = true;  
    }

    /// <summary>
    /// Clearing the clip is what marks the channel free for chanAvail.
    /// </summary>
    void stopSorg(int val)
    {
        sorgenti[val].volume = minVol; 
        sorgenti[val].Stop();
        sorgenti[val].clip = null;    
    }

    void clearAll()
    {       
        idx = 0;
        while(idx < sorgenti.Length)
        {
            sorgenti[idx].clip = null;
            idx++;
        }
    }   

    void Calculation()
    {
        idx = 0;
        while(idx < clips.Length)
        {            
            clips[idx].calculate();             
            idx++;
        }
    }

    /// <summary>
    /// Returns the first music channel without a clip, never the last source; if all are busy it
    /// stops and reuses sorgOld. Example: with three sources only indices 0 and 1 are searched.
    /// </summary>
    int chanAvail()
    {
        int esito = -1;
        idx = 0;
        while(idx < sorgenti.Length - 1) //salta l'ultimo che è quello dei commenti
        {
            if(sorgenti[idx].clip == null)
            {
                esito = idx;
                break;
            }
            idx++;
        }
        if(esito == -1)
        {
            stopSorg(sorgOld);
            esito = sorgOld;
        }
        return esito;
    }
}
