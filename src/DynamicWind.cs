using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// The weather's wind: the current wind setting is put on the scene's main directional wind zone
/// (strength, turbulence and the angle as its heading), and the wind felt at a point sums every
/// active wind zone: directional zones everywhere, point zones fading out to their radius, each
/// pulsing over time.
/// </summary>
public class DynamicWind : DynamicWeatherProperty<WindSetting, WindSetting.WindTransition>
{
    private List<WindZone> m_windZones = new List<WindZone>();
    private WindZone m_mainWindZone;

    /// <summary>
    /// The scene's wind zones; the first directional one carries the weather's wind.
    /// </summary>
    public List<WindZone> WindZones
    {
        get { return m_windZones; }
    }

    public WindZone MainWindZone
    {
        get { return m_mainWindZone; }
    }

    protected override void InitializeSettings()
    {
    }

    public override void InitializeEffects(WeatherEffects weatherEffects)
    {
        m_windZones.Clear();
        m_windZones.AddRange(Object.FindObjectsOfType<WindZone>());
        m_mainWindZone = null;
        for (int i = 0; i < m_windZones.Count; ++i)
        {
            if (m_windZones[i].mode == WindZoneMode.Directional)
            {
                m_mainWindZone = m_windZones[i];
                break;
            }
        }
    }

    public void AddWindZone(WindZone windZone)
    {
        if (windZone != null && !m_windZones.Contains(windZone))
        {
            m_windZones.Add(windZone);
            if (m_mainWindZone == null && windZone.mode == WindZoneMode.Directional)
            {
                m_mainWindZone = windZone;
            }
        }
    }

    public override void Update()
    {
        if (m_mainWindZone == null)
        {
            return;
        }

        m_mainWindZone.windMain = m_settings.Strength;
        m_mainWindZone.windTurbulence = m_settings.Turbulence;
        // The angle is in radians about the vertical axis.
        m_mainWindZone.transform.rotation = Quaternion.Euler(0.0f, m_settings.Angle * Mathf.Rad2Deg, 0.0f);
    }

    /// <summary>
    /// The wind felt at the position: the summed force of the zones, and their turbulence relative
    /// to that force (0 to 1). minPulse is the least a zone's pulse lowers its force (1: no pulse).
    /// </summary>
    public void SimulateWindZones(Vector3 position, float phaseOffset, float minPulse, out Vector3 forceDirection, out float normalizedTurbulence)
    {
        forceDirection = Vector3.zero;
        float totalStrength = 0.0f;
        float totalTurbulence = 0.0f;

        for (int i = 0; i < m_windZones.Count; ++i)
        {
            WindZone zone = m_windZones[i];
            if (zone == null || !zone.gameObject.activeInHierarchy)
            {
                continue;
            }

            Vector3 direction;
            float falloff = 1.0f;
            if (zone.mode == WindZoneMode.Directional)
            {
                direction = zone.transform.TransformDirection(Vector3.forward);
            }
            else
            {
                Vector3 offset = position - zone.transform.position;
                float distance = offset.magnitude;
                if (zone.radius <= 0.0f || distance >= zone.radius)
                {
                    continue;
                }
                falloff = 1.0f - distance / zone.radius;
                direction = distance > 0.0f ? offset / distance : Vector3.zero;
            }

            // The pulse swings between minPulse and 1 at the zone's frequency.
            float wave = 0.5f + 0.5f * Mathf.Sin(zone.windPulseFrequency * Mathf.PI * Time.timeSinceLevelLoad + phaseOffset);
            float pulse = Mathf.Lerp(minPulse, 1.0f, wave);
            float strength = zone.windMain * falloff * Mathf.Lerp(1.0f, pulse, zone.windPulseMagnitude);

            forceDirection += direction * strength;
            totalStrength += Mathf.Abs(strength);
            totalTurbulence += zone.windTurbulence * falloff;
        }

        normalizedTurbulence = totalStrength > 0.0f ? Mathf.Clamp01(totalTurbulence / (totalStrength + totalTurbulence)) : 0.0f;
    }

    protected override string GetActiveDebugInfo()
    {
        return "Active, Strength " + m_settings.Strength + ", Turbulence " + m_settings.Turbulence + ", Zones " + m_windZones.Count;
    }
}
