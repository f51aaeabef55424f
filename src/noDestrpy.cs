/*
 * In Awake keeps its GameObject alive across scene loads when attivo is set.
 */
using UnityEngine;

public class noDestrpy : MonoBehaviour
{
    public bool attivo = true;

    void Awake()
    {
        if(attivo)
        {
            DontDestroyOnLoad(transform.gameObject);
        }
    }
    
}
