/*
 * Plays the entry, exit and finish animations for a minigame's decorations, and offers helpers to
 * hide the whole hierarchy, set a token and play the breaking-gem sound.
 */
using System.Collections.Generic; //per il dizionario
using System.Text; // per la gestione UTF8
using System.Text.RegularExpressions; //per le regexp di java
using System.Xml.Serialization;
using System.Reflection; //per leggere Attributi in Runtime
using System.Globalization; //informazioni regionali
using SYLADOR;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class fightCosmetics : MonoBehaviour {

	[Header("inserire il nome dell'animazione di entrata")]
	public string animIn;
	[Header("inserire il nome dell'animazione di uscita")]
	public string animOut;
    [Header("inserire il nome dell'animazione di fine")]
    public string animEnd;
    [Header("suono della gemma che si rompe")]
    public AudioSource gemmaRotta;
	
	Animation anim;

	void Awake () {
		anim = GetComponent<Animation>();
	}

	void minigameEnabled () {
		anim.Play(animIn);
	}

	void minigameDisabled () {
		anim.Play(animOut);
	}

    void minigameCompleted() {
        // An empty animEnd falls back to the exit animation.
        if ( animEnd == string.Empty )
            minigameDisabled();
        else
            anim.Play(animEnd);
    }

    void spegniGameObjects() {
        Transform[] tutti = GetComponentsInChildren<Transform>(true);
        // The array includes this object and inactive children; walking it backwards switches
        // children off before their parents, with this object last.
        for (int i = tutti.Length-1; i >=0; i-- ) {
            tutti[i].gameObject.SetActive(false);
        }
    }

    void settaToken(string token) {
        // An empty token is ignored instead of being written.
        if (token == string.Empty )
            return;
        GameKeys.Seti(token, 1, "value");
    }
    void playSuono() {
        AudioSourceExtensions.slPlay(gemmaRotta);
    }

}
