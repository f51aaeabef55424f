/*
 * In Awake puts this object's Renderer on the "LAST" sorting layer with order layer.
 */
using UnityEngine;

public class rendfore : MonoBehaviour
{
    public int layer;
    Renderer me;

    void Awake()
    {
        me = gameObject.GetComponent<Renderer>();
        me.sortingLayerName = "LAST";
        me.sortingOrder = layer; 
    }    
}
