/*
 * Stores day, dusk, night and dawn light colors and intensities for post-process color levels,
 * chosen from the current weather. Initialize picks one DayNightRenderParameters source by
 * priority and copies its eight values. The nested transition blends a start setting toward a goal
 * setting by progress, writing into a current setting that DynamicPostProcessColorLevels reads.
 */
using UnityEngine;
using Game;
using Onyx;

public class PostProcessColorLevelsSetting : WeatherPropertySetting<PostProcessColorLevelsSetting>
{
    // Specified properties
    private Color m_lightColorDay;
    private Color m_lightColorDusk;
    private Color m_lightColorNight;
    private Color m_lightColorDawn;
    private float m_lightIntensityDay;
    private float m_lightIntensityDusk;
    private float m_lightIntensityNight;
    private float m_lightIntensityDawn;

    /// <summary>
    /// Being always active, Equals never takes its both-inactive shortcut for this type.
    /// </summary>
    public override bool IsActive
    {
        get
        {
            return true; // Post Process Color Levels is always active
        }
    }
    public Color LightColorDay
    {
        get
        {
            return m_lightColorDay;
        }
    }
    public Color LightColorDusk
    {
        get
        {
            return m_lightColorDusk;
        }
    }
    public Color LightColorNight
    {
        get
        {
            return m_lightColorNight;
        }
    }
    public Color LightColorDawn
    {
        get
        {
            return m_lightColorDawn;
        }
    }
    public float LightIntensityDay
    {
        get
        {
            return m_lightIntensityDay;
        }
    }
    public float LightIntensityDusk
    {
        get
        {
            return m_lightIntensityDusk;
        }
    }
    public float LightIntensityNight
    {
        get
        {
            return m_lightIntensityNight;
        }
    }
    public float LightIntensityDawn
    {
        get
        {
            return m_lightIntensityDawn;
        }
    }

    /// <summary>
    /// The three settings are dereferenced only when WeatherEffects exists; without it nothing is
    /// copied and the earlier values stay.
    /// </summary>
    public void Initialize(CloudinessSetting cloudinessSetting,
        PrecipitationSetting precipitationSetting, AirConditionSetting airConditionSetting)
    {
        // Finding the right colorLevelSetting in following order priority: 
        // cloudiness, precipitation, air condition and None
        DayNightRenderParameters colorLevelSetting = null;
        if (SingletonBehavior<WeatherManager>.Instance.WeatherEffects != null)
        {
            // A source that returns null falls through to the next one, so an active cloudiness
            // with no matching levels still lets precipitation decide; with cloudiness inactive
            // and rain active, the rain levels win and air condition is ignored.
            if (colorLevelSetting == null && cloudinessSetting.IsActive)
            {
                colorLevelSetting = SingletonBehavior<WeatherManager>.Instance.WeatherEffects.Clouds.CloudColorLevels.GetColorLevels(
                    WeatherHelper.GetCloudClosestStrengthType(cloudinessSetting.Density));
            }

            if (colorLevelSetting == null && precipitationSetting.IsActive)
            {
                colorLevelSetting = SingletonBehavior<WeatherManager>.Instance.WeatherEffects.Precipitation.GetColorLevels(
                    precipitationSetting.Type, WeatherHelper.GetPrecipitationClosestStrengthType(
                        precipitationSetting.Type, precipitationSetting.Strength));
            }

            if (colorLevelSetting == null && airConditionSetting.IsActive)
            {
                colorLevelSetting = SingletonBehavior<WeatherManager>.Instance.WeatherEffects.AirConditions.GetColorLevels(
                    airConditionSetting.Type, WeatherHelper.GetAirConditionClosestStrengthType(
                        airConditionSetting.Type, airConditionSetting.Strength));
            }

            // Reached when every active source returned null or none was active, so a value is
            // always found while WeatherEffects exists.
            if (colorLevelSetting == null) // No condition is active - Choose default
            {
                colorLevelSetting = SingletonBehavior<WeatherManager>.Instance.WeatherEffects.DefaultColorLevels;
            }
        }

        InitializeCopy(colorLevelSetting); // Copies values from found color level
    }

    /// <summary>
    /// A null source leaves all eight fields unchanged; a new instance then keeps zeroed colors and
    /// intensities.
    /// </summary>
    private void InitializeCopy(DayNightRenderParameters colorLevels)
    {
        if (colorLevels == null)
        {
            return;
        }

        m_lightColorDay = colorLevels.lightColorDay;
        m_lightColorDusk = colorLevels.lightColorDusk;
        m_lightColorNight = colorLevels.lightColorNight;
        m_lightColorDawn = colorLevels.lightColorDawn;
        m_lightIntensityDay = colorLevels.lightIntensityDay;
        m_lightIntensityDusk = colorLevels.lightIntensityDusk;
        m_lightIntensityNight = colorLevels.lightIntensityNight;
        m_lightIntensityDawn = colorLevels.lightIntensityDawn;
    }

    /// <summary>
    /// Copies all eight values field by field; toCopy must not be null.
    /// </summary>
    public override void CopyFrom(PostProcessColorLevelsSetting toCopy)
    {
        m_lightColorDay = toCopy.m_lightColorDay;
        m_lightColorDusk = toCopy.m_lightColorDusk;
        m_lightColorNight = toCopy.m_lightColorNight;
        m_lightColorDawn = toCopy.m_lightColorDawn;
        m_lightIntensityDay = toCopy.m_lightIntensityDay;
        m_lightIntensityDusk = toCopy.m_lightIntensityDusk;
        m_lightIntensityNight = toCopy.m_lightIntensityNight;
        m_lightIntensityDawn = toCopy.m_lightIntensityDawn;
    }

    /// <summary>
    /// Colors and intensities are compared exactly, so any tiny float difference makes two settings
    /// unequal.
    /// </summary>
    protected override bool Equals(PostProcessColorLevelsSetting other)
    {
        if (!IsActive && !other.IsActive)
        {
            return true;
        }

        return m_lightColorDay == other.m_lightColorDay && m_lightColorDusk == other.m_lightColorDusk
            && m_lightColorNight == other.m_lightColorNight && m_lightColorDawn == other.m_lightColorDawn
            && m_lightIntensityDay == other.m_lightIntensityDay && m_lightIntensityDusk == other.m_lightIntensityDusk
            && m_lightIntensityNight == other.m_lightIntensityNight && m_lightIntensityDawn == other.m_lightIntensityDawn;
    }

    /// <summary>
    /// Drives a blend of all eight values between m_startSetting and m_goalSetting, writing the
    /// result into m_currentSetting.
    /// </summary>
    public class PostProcessColorLevelsTransition : WeatherPropertyTransition<
        PostProcessColorLevelsSetting>
    {
        public PostProcessColorLevelsTransition()
        {

        }

        protected override void InitializeTransition()
        {
        }

        /// <summary>
        /// The duration is one global value, however far apart start and goal are.
        /// </summary>
        protected override float GetRequiredTransitionTime()
        {
            return Game.GameData.GlobalGameSettingsGameData.Instance.ColorLevelSettings.TransitionTime;
        }

        /// <summary>
        /// Color.Lerp and Mathf.Lerp clamp progress to 0..1; at progress 0.25 an intensity going
        /// from 1 to 2 becomes 1.25.
        /// </summary>
        protected override void UpdateTransition(float progress)
        {
            m_currentSetting.m_lightColorDay = Color.Lerp(m_startSetting.m_lightColorDay, 
                m_goalSetting.m_lightColorDay, progress);
            m_currentSetting.m_lightColorDusk = Color.Lerp(m_startSetting.m_lightColorDusk,
                m_goalSetting.m_lightColorDusk, progress);
            m_currentSetting.m_lightColorNight = Color.Lerp(m_startSetting.m_lightColorNight,
                m_goalSetting.m_lightColorNight, progress);
            m_currentSetting.m_lightColorDawn = Color.Lerp(m_startSetting.m_lightColorDawn,
                m_goalSetting.m_lightColorDawn, progress);
            m_currentSetting.m_lightIntensityDay = Mathf.Lerp(m_startSetting.m_lightIntensityDay,
                m_goalSetting.m_lightIntensityDay, progress);
            m_currentSetting.m_lightIntensityDusk = Mathf.Lerp(m_startSetting.m_lightIntensityDusk,
                m_goalSetting.m_lightIntensityDusk, progress);
            m_currentSetting.m_lightIntensityNight = Mathf.Lerp(m_startSetting.m_lightIntensityNight,
                m_goalSetting.m_lightIntensityNight, progress);
            m_currentSetting.m_lightIntensityDawn = Mathf.Lerp(m_startSetting.m_lightIntensityDawn,
                m_goalSetting.m_lightIntensityDawn, progress);
        }
    }
}
