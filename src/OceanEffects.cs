/*
 * Holds the Ceto Ocean and WaveSpectrum components of one game object and exposes them read-only.
 * Initialize looks both up, and Clear drops both references.
 */
using UnityEngine;

public class OceanEffects
{
    private Ceto.Ocean m_ocean;
    private Ceto.WaveSpectrum m_waveSpectrum;

    public Ceto.Ocean Ocean
    {
        get
        {
            return m_ocean;
        }
    }
    public Ceto.WaveSpectrum WaveSpectrum
    {
        get
        {
            return m_waveSpectrum;
        }
    }

    public void Initialize(GameObject oceanGameObject)
    {
        // GetComponent yields null for a missing component, so either property can be null after
        // Initialize.
        m_ocean = oceanGameObject.GetComponent<Ceto.Ocean>();
        m_waveSpectrum = oceanGameObject.GetComponent<Ceto.WaveSpectrum>();
    }

    public void Clear()
    {
        m_ocean = null;
        m_waveSpectrum = null;
    }
}
