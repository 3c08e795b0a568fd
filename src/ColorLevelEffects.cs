/*
 * Holds three serialized day-night parameter components, one for each weather strength. Initialize
 * deactivates their game objects, and GetColorLevels returns the one that matches a given
 * strength.
 */
using UnityEngine;
using Game.GameData;

/// <summary>
/// Defines various color level settings for each type of weather strength that can be selected for this effect.
/// </summary>
[System.Serializable]
public class ColorLevelEffects
{
    [SerializeField] Game.DayNightRenderParameters m_lightColorLevels;
    [SerializeField] Game.DayNightRenderParameters m_moderateColorLevels;
    [SerializeField] Game.DayNightRenderParameters m_heavyColorLevels;

    public void Initialize()
    {
        SetInactive(m_lightColorLevels);
        SetInactive(m_moderateColorLevels);
        SetInactive(m_heavyColorLevels);
    }

    /// <summary>
    /// Null entries are skipped, so a strength left unassigned in the inspector is allowed. Only
    /// the game object is disabled, so the component's values can still be read.
    /// </summary>
    void SetInactive(Game.DayNightRenderParameters colorLevels)
    {
        if (colorLevels != null)
        {
            colorLevels.gameObject.SetActive(false);
        }
    }

    public Game.DayNightRenderParameters GetColorLevels(WeatherStrengthType strengthType)
    {
        switch (strengthType)
        {
            case WeatherStrengthType.Light:
                return m_lightColorLevels;
            case WeatherStrengthType.Moderate:
                return m_moderateColorLevels;
            case WeatherStrengthType.Heavy:
                return m_heavyColorLevels;
            // Any other strength value yields null, so callers must handle a missing set.
            default:
                return null;
        }
    }
}
