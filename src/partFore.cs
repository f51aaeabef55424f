/*
 * Puts the particle system on the parent renderer's sorting layer, layer orders above it;
 * ExecuteInEditMode applies this in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class partFore : MonoBehaviour
{
    public int layer;

    void Start()
    {      
        particleSystem.renderer.sortingLayerName = transform.parent.renderer.sortingLayerName;
        particleSystem.renderer.sortingOrder = transform.parent.renderer.sortingOrder + layer;
    }
}
