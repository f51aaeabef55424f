/*
 * After each scene load sets the AudioSource volume to 0 for scene indices 7 and 10 and to 0.025
 * for every other scene; with no AudioSource it does nothing.
 */
using UnityEngine;

public class noMusic : MonoBehaviour
{
  AudioSource me;  
  float orgvol;

  void Start()
  {
      me = GetComponent<AudioSource>();      
  }

    void OnLevelWasLoaded(int level)
    {
        if(me==null)
        {
            return;
        }
        if(level == 7 || level == 10)
        {
            me.volume = 0;                     
        }
        else
        {
            me.volume = 0.025f;    
        }
    }
}
