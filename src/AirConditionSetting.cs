/*
 * Holds an air condition's type, strength category and numeric strength, and blends the strength
 * from one setting to another over time. Initialize fills a setting from a component: a custom
 * category takes the component's strength as is, and any other category looks up a preset strength
 * for the type. When the goal is active, the nested transition first copies its type and category
 * onto the current setting, then interpolates only the strength.
 */
using Game.GameData;
using UnityEngine;

public class AirConditionSetting : WeatherPropertySetting<AirConditionSetting>
{

    private AirConditionType m_type;
    private WeatherStrengthType m_strengthType;
    private float m_strength;

    public override bool IsActive =>
        m_type != AirConditionType.None &&
        m_strengthType != WeatherStrengthType.Inactive;

    public AirConditionType Type => m_type;
    public float Strength => m_strength;

    public void Initialize(AirConditionsComponent airConditionComponent)
    {
        m_type = airConditionComponent.AirConditionType;
        m_strengthType = airConditionComponent.AirConditionStrengthType;
        if (m_strengthType == WeatherStrengthType.Custom)
        {
            m_strength = airConditionComponent.AirConditionsStrength;
        }
        else
        {
            // A preset strength is looked up by type and category; if the lookup returns null,
            // strength becomes zero.
            IndividualAirConditionTypeSettingsStruct individualConditionSetting =
                WeatherHelper.GetAirConditionStrength(m_type, m_strengthType);

            if (individualConditionSetting != null)
            {
                m_strength = individualConditionSetting.Strength;
            }
            else
            {
                m_strength = 0;
            }
        }
    }

    public override void CopyFrom(AirConditionSetting toCopy)
    {
        m_type = toCopy.m_type;
        m_strengthType = toCopy.m_strengthType;
        m_strength = toCopy.m_strength;
    }

    protected override bool Equals(AirConditionSetting other)
    {
        // Any two inactive settings count as equal whatever their stored values. The category is
        // not compared, so a custom and a preset setting with the same type and strength also
        // match.
        if (!IsActive && !other.IsActive)
        {
            return true;
        }
        return
            m_type == other.m_type &&
            m_strength == other.m_strength;
    }

    public class AirConditionTransition : WeatherPropertyTransition<AirConditionSetting>
    {

        public float GoalStrength
        {
            // With no goal set, this reports the current strength instead.
            get { return m_goalSetting == null ? m_currentSetting.Strength : m_goalSetting.Strength; }
        }

        protected override void InitializeTransition()
        {
            if (m_goalSetting.IsActive)
            {
                m_currentSetting.m_type = m_goalSetting.m_type;
                m_currentSetting.m_strengthType = m_goalSetting.m_strengthType;
            }
        }

        protected override float GetRequiredTransitionTime()
        {
            float airConditionTransitionTime = WeatherHelper.GetAirConditionTransitionTime(m_currentSetting.m_type);
            // The time is the strength gap times the per-type time; for example, 0.2 to 0.7 at 10
            // gives 5, and equal strengths give 0.
            float strengthState = Mathf.Abs(m_goalSetting.m_strength - m_startSetting.m_strength);
            return strengthState * airConditionTransitionTime;
        }

        protected override void UpdateTransition(float progress)
        {
            m_currentSetting.m_strength = Mathf.Lerp(
                m_startSetting.m_strength,
                m_goalSetting.m_strength,
                progress);
        }

        protected override bool DoesActivationChange()
        {
            // Only a change of type counts here; a change of strength alone does not.
            return m_startSetting.m_type != m_goalSetting.m_type;
        }
    }
}
