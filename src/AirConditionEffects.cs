using UnityEngine;
using Game.GameData;

/// <summary>
/// The view effects of fog and dust: their colour levels for each strength.
/// </summary>
[System.Serializable]
public class AirConditionEffects
{
    [SerializeField] ColorLevelEffects m_fogColorLevels = new ColorLevelEffects();
    [SerializeField] ColorLevelEffects m_dustColorLevels = new ColorLevelEffects();

    public void Initialize()
    {
        m_fogColorLevels.Initialize();
        m_dustColorLevels.Initialize();
    }

    /// <summary>
    /// No air condition, or a strength without levels, gives null.
    /// </summary>
    public Game.DayNightRenderParameters GetColorLevels(AirConditionType airConditionType, WeatherStrengthType strengthType)
    {
        switch (airConditionType)
        {
            case AirConditionType.Fog:
                return m_fogColorLevels.GetColorLevels(strengthType);
            case AirConditionType.Dust:
                return m_dustColorLevels.GetColorLevels(strengthType);
            default:
                return null;
        }
    }
}
