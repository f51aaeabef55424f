/*
 * On conta, reads a duration from the "difficulty" node's field named after its value; after that
 * many seconds the particles stop, and two seconds later the object is destroyed.
 */
using UnityEngine;

public class ringAutoDesctruct : MonoBehaviour
{
    void conta()
    {         
        cmlData suggerito = UDEA.GameKeys.GetFirstNodeOfType("difficulty");
        float gap = suggerito.Float("suggedurata_" + suggerito.String("value"));     
        if(gap > 0)
        {
            Invoke("fine",gap);  
        }
    }

    void fine()
    {                     
        GetComponent<ParticleSystem>().Stop();        
        Invoke("chiusura",2.0f);          
    }

    void chiusura()
    {
        Destroy(gameObject);
    }    
}
