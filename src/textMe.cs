/*
 * Drives a text-box label that slides between two tween positions and plays a voice clip each time
 * it opens. After each slide tweenEnded swaps the tween's start and end, so the same tween
 * alternately opens and closes the box, and isDown reports which way it faces. showText and
 * showTextDelay set text and background and load the clip for the code from setCode; the button
 * and goAway slide it back.
 */
using UnityEngine;
using SYLADOR;

public class textMe : MonoBehaviour
{
	public dfButton btn;
	public AudioSource btnPressed;
	public AudioSource speakerSource;
	dfTweenVector3 inout;
	dfTweenFloat fada;
	Vector3 spos;
	Vector3 epos;
	dfLabel me;
	float awayTime;
	AudioClip speakerClip;
	string speakCode;
	
	void Start ()
	{
		me = GetComponent<dfLabel> ();
		inout = GetComponent<dfTweenVector3> ();
		fada = GetComponent<dfTweenFloat> ();
		spos = inout.StartValue;
		epos = inout.EndValue;
		
		btn.Click += OnbtnClicked;
		
		inout.TweenCompleted += tweenEnded;
		fada.TweenCompleted += fadaend;
		awayTime = 6;
	}
	
	private void OnbtnClicked (dfControl control, dfMouseEventArgs mouseEvent)
	{
		btnPressed.slPlay (.9f, 1.1f);
		gC.guiOps = true;
		
		if (sC.tutoOpen && gC.gControl.tempTutorData.datatype == gC.gControl.notifyDocetCode) {
			gC.gControl.hideTutoBox ();
		}
		// Disabled until tweenEnded re-enables it, so clicks cannot start a slide while one is
		// running.
		btn.Disable ();
		inout.Play ();
	}
	
	void tweenEnded ()
	{
		// Start still at spos means the box has just opened: the tween is reversed for the next
		// close and the voice plays.
		if (inout.StartValue == spos) {
			inout.StartValue = epos;
			inout.EndValue = spos;
			speakerSource.slPlay ();
		} else {
			inout.StartValue = spos;
			inout.EndValue = epos;
		}
		btn.Enable ();
	}
	
	void fadaend ()
	{
		me.Opacity = 1;
		speakerSource.slPlay ();
	}

	/// <summary>
	/// Unloads the loaded voice clip and clears it from the speaker, so the next play has no clip.
	/// </summary>
	public void stoppaAudio ()
	{
		if (speakerClip != null) {
			Resources.UnloadAsset (speakerClip);
		}
		speakerClip = null;
		speakerSource.clip = speakerClip; 
	}
	
	public void showTextDelay (string val, float ritardo)
	{
		CancelInvoke ();
		// When the box is already open the text is shown at once with no delay.
		if (isDown ()) {
			showText (val, "invback_faded");
		} else {
			me.BringToFront ();
			assegna (val, "invback_faded");
			// Pending invokes were cancelled above, so only the latest delayed show fires.
			Invoke ("onlyShow", ritardo);
		}
	}
	
	public void showText (string val, string tipo = "invback_faded")
	{
		CancelInvoke ();
		me.BringToFront ();
		me.BackgroundSprite = tipo;
		assegna (val, tipo);
		// An open box only re-fades its content (fadaend restores opacity and plays the voice); a
		// closed one slides in.
		if (isDown ()) {
			fada.Play ();
		} else {
			inout.Play ();
		}
	}
	
	private void onlyShow ()
	{
		inout.Play ();
	}
	
	public void goAway ()
	{
		Invoke ("doGoAway", .1f);
	}
	
	void doGoAway ()
	{
		// Skipped while a slide is running, so a closing slide never reverses one in progress.
		if (inout.IsPlaying) {
			return;
		}
		if (isDown ()) {
			inout.Play ();
		}
		CancelInvoke ();
	}
	
	bool isDown ()
	{
		// True means the tween is reversed, i.e. the box is open.
		if (inout.StartValue == spos) {
			return false;
		}
		return true;
	}
	
	void assegna (string val, string tipo = "invback_faded")
	{
		me.BackgroundSprite = tipo;
		me.Text = val;
		
		// The previous clip is unloaded before the next load, so only one voice clip is held at a
		// time.
		if (speakerClip != null) {
			Resources.UnloadAsset (speakerClip);
		}
		// Uses the code from the last setCode call, so setCode must come before showing text for
		// the clip to match.
		speakerClip = Resources.Load<AudioClip> (percorsoVoce (speakCode));
		speakerSource.clip = speakerClip; 
	}
	
	public void setCode (string val)
	{
		speakCode = val;
	}
	
	string percorsoVoce (string val)
	{
		string lingua = "English";
		// Example: code "a1" gives the resource path "dub/English_a1".
		return "dub/" + lingua + "_" + val;
	}
}
