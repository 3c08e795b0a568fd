/*
 * Pushes the current color-level weather setting onto a DayNightRender object on each update.
 * InitializeEffects takes that object from WeatherEffects, or clears it, and Update does nothing
 * until it is set. Once set, Update matches the object's active state to IsActive, then copies the
 * four day-phase colors and intensities from m_settings.
 */
using UnityEngine;
using Onyx;
using Game;

public class DynamicPostProcessColorLevels : DynamicWeatherProperty<
    PostProcessColorLevelsSetting, PostProcessColorLevelsSetting.PostProcessColorLevelsTransition>
{
    // Objects
    private DayNightRender m_colorLevels;

    public DynamicPostProcessColorLevels()
    {

    }

    protected override void InitializeSettings()
    {

    }

    public override void InitializeEffects(WeatherEffects weatherEffects)
    {
        // Cleared first so that a null WeatherEffects leaves no earlier reference behind, which
        // turns Update into a no-op.
        m_colorLevels = null;
        if (weatherEffects != null)
        {
            m_colorLevels = weatherEffects.ColorLevels;
        }
    }

    public override void Update()
    {
        if (m_colorLevels == null)
        {
            return;
        }

        // Activate/Deactive game object
        if (m_colorLevels.gameObject.activeSelf != IsActive)
        {
            m_colorLevels.gameObject.SetActive(IsActive);
        }

        // PostProcessColorLevelsSetting.IsActive always returns true, so all eight values are
        // copied on every call, including right after the object is deactivated.
        if (m_settings.IsActive) // Change settings
        {
            m_colorLevels.lightColorDay = m_settings.LightColorDay;
            m_colorLevels.lightColorDusk = m_settings.LightColorDusk;
            m_colorLevels.lightColorNight = m_settings.LightColorNight;
            m_colorLevels.lightColorDawn = m_settings.LightColorDawn;
            m_colorLevels.lightIntensityDay = m_settings.LightIntensityDay;
            m_colorLevels.lightIntensityDusk = m_settings.LightIntensityDusk;
            m_colorLevels.lightIntensityNight = m_settings.LightIntensityNight;
            m_colorLevels.lightIntensityDawn = m_settings.LightIntensityDawn;
        }
    }

    protected override string GetActiveDebugInfo()
    {
        return "Active, Color Levels " + (m_colorLevels != null ? "Found" : "Not Found");
    }
}
