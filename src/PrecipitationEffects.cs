/*
 * Wraps the rain effects and routes colour-level lookups by precipitation type. Only rain has
 * colour levels, which it looks up by strength; none, hail, snow and unknown types return null.
 */
using UnityEngine;
using Game.GameData;

/// <summary>
/// A collection of view effects for various forms of precitation.
/// </summary>
[System.Serializable]
public class PrecipitationEffects
{
    [SerializeField] RainEffects m_rainEffects = new RainEffects();

    public RainEffects RainEffects { get { return m_rainEffects; } }

    public void Initialize()
    {
        m_rainEffects.Initialize();
    }

    public Game.DayNightRenderParameters GetColorLevels(PrecipitationType precipitationType, WeatherStrengthType strengthType)
    {
        switch (precipitationType)
        {
            case PrecipitationType.None:
                return null;
            case PrecipitationType.Rain:
                // The result can still be null when the rain set has no entry for the given
                // strength.
                return m_rainEffects.RainColorLevels.GetColorLevels(strengthType);
            case PrecipitationType.Hail:
                return null;
            case PrecipitationType.Snow:
                return null;
            default:
                return null;
        }
    }
}
