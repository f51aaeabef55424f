/*
 * In Awake puts this object's Renderer on sorting layer nome with order layer.
 */
using UnityEngine;

public class renderOrder : MonoBehaviour
{
    public string nome = "Default";
    public int layer;
    Renderer me;

    void Awake()
    {
        me = gameObject.GetComponent<Renderer>();
        me.sortingLayerName = nome;
        me.sortingOrder = layer; 
    }    
}
