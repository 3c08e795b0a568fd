/*
 * Wraps one ParticleSystem behind plain properties for its particle count, start-color alpha,
 * maximum emission rate over time and active flag, and writes changes back through Unity's module
 * structs.
 */
using UnityEngine;

public class ParticleSystemWrapper
{
    protected ParticleSystem m_particleSystem;

    public ParticleSystemWrapper(ParticleSystem particleSystem)
    {
        m_particleSystem = particleSystem;
    }

    public int ParticleCount
    {
        get { return m_particleSystem.particleCount; }
    }

    public float Alpha
    {
        get
        {
            // Returns 0 when the system is destroyed or null, or when its GameObject is inactive.
            if (m_particleSystem && m_particleSystem.gameObject.activeSelf)
            {
                return m_particleSystem.main.startColor.color.a;
            }
            else
            {
                return 0.0f;
            }
        }
        set
        {
            // MinMaxGradient is a struct, so the edited copy must be assigned back through the
            // main module for the change to reach the system.
            var main = m_particleSystem.main;
            var startColor = m_particleSystem.main.startColor;
            Color c = startColor.color;
            c.a = value;
            startColor.color = c;
            main.startColor = startColor;
        }
    }

    public float EmissionRate
    {
        get { return m_particleSystem.emission.rateOverTime.constantMax; }
        set
        {
            var emission = m_particleSystem.emission;
            var e = emission.rateOverTime;
            // Only the upper constant of the rate curve changes; constantMin is left as it was.
            e.constantMax = value;
            emission.rateOverTime = e;
        }
    }

    public bool Active
    {
        get { return m_particleSystem && m_particleSystem.gameObject.activeSelf; }
        set { m_particleSystem.gameObject.SetActive(value); }
    }
}
