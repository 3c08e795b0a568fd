using UnityEngine;
using Game.GameData;

/// <summary>
/// What falls from the sky and how strongly, from a weather condition's precipitation.
/// </summary>
public class PrecipitationSetting : WeatherPropertySetting<PrecipitationSetting>
{
    private PrecipitationType m_type;
    private WeatherStrengthType m_strengthType;
    private float m_strength;

    public override bool IsActive
    {
        get
        {
            return m_type != PrecipitationType.None &&
                m_strengthType != WeatherStrengthType.Inactive &&
                m_strength != 0.0f;
        }
    }

    public PrecipitationType Type
    {
        get { return m_type; }
    }

    public float Strength
    {
        get { return m_strength; }
    }

    /// <summary>
    /// The strength comes from the component only for Custom, otherwise from the preset table of
    /// the precipitation type.
    /// </summary>
    public void Initialize(PrecipitationComponent precipitationComponent)
    {
        m_type = precipitationComponent.PrecipitationType;
        m_strengthType = precipitationComponent.PrecipitationStrengthType;
        if (m_strengthType == WeatherStrengthType.Custom)
        {
            m_strength = precipitationComponent.PrecipitationStrength;
        }
        else
        {
            m_strength = WeatherHelper.GetPrecipitationStrength(m_type, m_strengthType);
        }
    }

    public override void CopyFrom(PrecipitationSetting toCopy)
    {
        m_type = toCopy.m_type;
        m_strengthType = toCopy.m_strengthType;
        m_strength = toCopy.m_strength;
    }

    protected override bool Equals(PrecipitationSetting other)
    {
        if (!IsActive && !other.IsActive)
        {
            return true;
        }
        return m_type == other.m_type && m_strength == other.m_strength;
    }

    public class PrecipitationTransition : WeatherPropertyTransition<PrecipitationSetting>
    {
        /// <summary>
        /// Only an active goal takes over the type, so stopping keeps the old type while the
        /// strength blends down.
        /// </summary>
        protected override void InitializeTransition()
        {
            if (m_goalSetting.IsActive)
            {
                m_currentSetting.m_type = m_goalSetting.m_type;
                m_currentSetting.m_strengthType = m_goalSetting.m_strengthType;
            }
        }

        /// <summary>
        /// The type's transition time scaled by the size of the strength change.
        /// </summary>
        protected override float GetRequiredTransitionTime()
        {
            float transitionTime = WeatherHelper.GetPrecipitationTransitionTime(m_currentSetting.m_type);
            return Mathf.Abs(m_goalSetting.m_strength - m_startSetting.m_strength) * transitionTime;
        }

        protected override void UpdateTransition(float progress)
        {
            m_currentSetting.m_strength = Mathf.Lerp(m_startSetting.m_strength, m_goalSetting.m_strength, progress);
        }

        protected override bool DoesActivationChange()
        {
            return m_startSetting.m_type != m_goalSetting.m_type;
        }
    }
}
