using UnityEngine;

/// <summary>
/// Puts this renderer in front of or behind other sprites by sorting layer and order.
/// </summary>
public class ponteluminoso : MonoBehaviour
{
    public string sortingLayer = "Default";
    public int sortingOrder;   

    void Awake()
    {
        //per fare uscire laurel dietro le sbarre
        renderer.sortingLayerName = sortingLayer;      
        renderer.sortingOrder = sortingOrder; 
    }
}
