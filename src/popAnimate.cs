using UnityEngine;

/// <summary>
/// Plays the object's Animation when popped is called, unless it is missing or already playing.
/// </summary>
public class popAnimate : MonoBehaviour
{
    Animation anim;

    void Start()
    {
        anim = GetComponent<Animation>();    
    }

    public void popped()
    {
        if(anim)
        {
            if(!anim.isPlaying)
            {                
                anim.Play();
            }
        }                      
    }            
}
