/*
 * Keeps every particle system under this object sized to the scene scale factor. Awake puts their
 * renderers on one sorting layer and order; LateUpdate then resets start size, gravity, velocity
 * scale and the size of every live particle each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class partRender : MonoBehaviour
{
    public int layer;
    public string layrName = "Default";
    public float offset = 1;
    public float offset2 = 1;

    /// <summary>
    /// LateUpdate indexes this list in step with m_System, so every child system needs a
    /// ParticleSystemRenderer.
    /// </summary>
    private List<ParticleSystemRenderer> m_Renders = new List<ParticleSystemRenderer>();
    private ParticleSystem[] m_System;
    private ParticleSystem.Particle[] m_Particles;
    private ParticleSystemRenderer m_Rend;
    int numParticlesAlive;
    int arrayIndex = 0;
    int i;

    void Awake()
    {
        m_System = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in m_System)
        {
            m_Rend = ps.GetComponent<ParticleSystemRenderer>();
            if(m_Rend)
            {
                m_Rend.sortingLayerName = layrName; 
                m_Rend.sortingOrder = layer;
                m_Renders.Add(m_Rend);
            }
        }
    }  

    void LateUpdate()
    {
        arrayIndex = 0;      

        foreach (ParticleSystem ps in m_System)
        {
            ps.startSize = sC.currentSceneScaleFactor * offset; 
            
            ps.gravityModifier =  sC.currentSceneScaleFactor * offset2;

            m_Renders[arrayIndex++].velocityScale = sC.currentSceneScaleFactor * offset;

            // Sized to maxParticles so GetParticles can copy every live particle; a new buffer is
            // made per system each frame.
            m_Particles = new ParticleSystem.Particle[ps.maxParticles];

            numParticlesAlive = ps.GetParticles(m_Particles);

            for(i = 0; i < numParticlesAlive; i++)
            {
                m_Particles[i].size = sC.currentSceneScaleFactor * offset;
            }

            ps.SetParticles(m_Particles, numParticlesAlive);
        }
    }
}
