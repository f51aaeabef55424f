/*
 * Plays a movie file on a mobile movie texture once the scene is ready, and starts its audio track
 * when the texture reports that this file has started. Playback is scheduled on enable. It stops
 * on disable, or when the game controller raises AbbandonaScena, which also removes the handlers.
 */
using UnityEngine;

public class mmplayer : MonoBehaviour{
    public MMT.MobileMovieTexture m_movieTexture;

    public string filename;
    public AudioSource tracciaAudio;

    private string completePath;
    private bool isStarted;

    /// <summary>
    /// the amount of loops to go before we stop the video.
    /// </summary>
    public int loop = -1;
    
    void Awake(){
    	isStarted = false;
    	m_movieTexture.onStarted += OnStarted;
    	gC.gControl.AbbandonaScena += OnLeaveScene;
    }
    
    void OnEnable(){
    	InvokeRepeating("doCheck", 0, 0.1f);
    }
    
    void doCheck(){
    	// doCheck runs every 0.1 seconds from OnEnable; it returns early only while sC.started is
    	// false and the movie is already started, so the first call after enabling plays the
    	// movie.
    	if(!sC.started && isStarted){return;}
    	CancelInvoke("doCheck");
    	isStarted = true;
    	m_movieTexture.Path = filename;
    	m_movieTexture.LoopCount = loop;
    	m_movieTexture.Play();
    	CancelInvoke("doCheck");
    }

    private void OnStarted(MMT.MobileMovieTexture sender)
    {
    	// Audio starts only when the started path is this player's file.
    	if(tracciaAudio != null && sender.Path == filename){
    		tracciaAudio.slPlay();
    	}
    }
    
    void OnDisable(){
    	// Stops only while the texture is still playing this file, so a different movie on the
    	// same texture keeps running.
    	if(m_movieTexture.Path == filename && m_movieTexture.IsPlaying){
    		m_movieTexture.Stop();
    		if(tracciaAudio != null){
    			tracciaAudio.slStop();
    		}
    		isStarted = false;
    	}
    	CancelInvoke();
    }
    
     public void OnLeaveScene(object source, UDEAEvent e){
     	m_movieTexture.onStarted -= OnStarted;
    	gC.gControl.AbbandonaScena -= OnLeaveScene;
     	if(m_movieTexture.Path == filename && m_movieTexture.IsPlaying){
    		m_movieTexture.Stop();
    		if(tracciaAudio != null){
    			tracciaAudio.slStop();
    		}
    		isStarted = false;
    	}
    	CancelInvoke();
     }
}
