using UnityEngine;
using Game;

/// <summary>
/// The scene's weather view effects: the DayNightRender the colour levels drive, the colour
/// levels of clouds, precipitation and air conditions, and the default colour levels used when no
/// weather is active.
/// </summary>
public class WeatherEffects : MonoBehaviour
{
    [SerializeField] DayNightRender m_colorLevels;
    [SerializeField] DayNightRenderParameters m_defaultColorLevels;
    [SerializeField] CloudEffects m_clouds = new CloudEffects();
    [SerializeField] PrecipitationEffects m_precipitation = new PrecipitationEffects();
    [SerializeField] AirConditionEffects m_airConditions = new AirConditionEffects();

    public DayNightRender ColorLevels { get { return m_colorLevels; } set { m_colorLevels = value; } }
    public DayNightRenderParameters DefaultColorLevels { get { return m_defaultColorLevels; } set { m_defaultColorLevels = value; } }
    public CloudEffects Clouds { get { return m_clouds; } }
    public PrecipitationEffects Precipitation { get { return m_precipitation; } }
    public AirConditionEffects AirConditions { get { return m_airConditions; } }

    /// <summary>
    /// Hides every weather colour level object until the weather chooses one.
    /// </summary>
    public void Initialize()
    {
        m_clouds.Initialize();
        m_precipitation.Initialize();
        m_airConditions.Initialize();
    }
}
