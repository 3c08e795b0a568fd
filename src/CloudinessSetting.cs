using UnityEngine;
using Game.GameData;

/// <summary>
/// How cloudy the sky is: a density, from a preset strength or a custom value. Zero density means
/// a clear sky.
/// </summary>
public class CloudinessSetting : WeatherPropertySetting<CloudinessSetting>
{
    private WeatherStrengthType m_strengthType;
    private float m_density;

    public override bool IsActive
    {
        get { return m_density != 0.0f; }
    }

    public float Density
    {
        get { return m_density; }
    }

    public override void CopyFrom(CloudinessSetting toCopy)
    {
        m_strengthType = toCopy.m_strengthType;
        m_density = toCopy.m_density;
    }

    protected override bool Equals(CloudinessSetting other)
    {
        if (!IsActive && !other.IsActive)
        {
            return true;
        }
        return m_density == other.m_density;
    }

    public class CloudinessTransition : WeatherPropertyTransition<CloudinessSetting>
    {
        protected override void InitializeTransition()
        {
            if (m_goalSetting.IsActive)
            {
                m_currentSetting.m_strengthType = m_goalSetting.m_strengthType;
            }
        }

        protected override float GetRequiredTransitionTime()
        {
            return GlobalGameSettingsGameData.Instance.CloudSettings.TransitionTime;
        }

        protected override void UpdateTransition(float progress)
        {
            m_currentSetting.m_density = Mathf.Lerp(m_startSetting.m_density, m_goalSetting.m_density, progress);
        }
    }
}
