/*
 * Describes wind as an angle in radians, a strength, a turbulence and a derived ocean wind speed,
 * built from a WindComponent and the global wind presets. Initialize either uses custom values or
 * looks them up by strength type, then maps strength to the nearest preset's ocean speed.
 * WindTransition blends strength, turbulence, ocean speed and angle over a time scaled by how much
 * strength changes.
 */
using UnityEngine;
using Game.GameData;

public class WindSetting : WeatherPropertySetting<WindSetting>
{
    // Specified properties
    private WeatherStrengthType m_strengthType;
    private WindDirectionType m_directionType;
    private float m_angle;
    private float m_strength;
    private float m_turbulence;

    // Extra variables
    private float m_oceanWindSpeed; // calculated upon the values above

    /// <summary>
    /// Only an exact strength of zero counts as no wind.
    /// </summary>
    public override bool IsActive
    {
        get
        {
            return m_strength != 0.0f;
        }
    }

    public float Angle
    {
        get
        {
            return m_angle;
        }
    }
    public float Strength
    {
        get
        {
            return m_strength;
        }
    }
    public float Turbulence
    {
        get
        {
            return m_turbulence;
        }
    }
    public float OceanWindSpeed
    {
        get
        {
            return m_oceanWindSpeed;
        }
    }

    public void Initialize(WindComponent windComponent)
    {
        m_strengthType = windComponent.WindStrengthType;
        m_directionType = windComponent.WindDirectionType;
        // A Clear direction converts degrees offset by 135 into radians, so WindDirection 225
        // gives 90 degrees, about 1.571; any other direction type picks a random angle between 0
        // and 2π.
        if (m_directionType == WindDirectionType.Clear)
        {
            m_angle = (Mathf.PI / 180.0f) * (windComponent.WindDirection - 135.0f);
        }
        else
        {
            m_angle = Random.Range(0.0f, 2 * Mathf.PI);
        }
        if (m_strengthType == WeatherStrengthType.Custom)
        {
            m_strength = windComponent.WindStrength;
            m_turbulence = windComponent.WindTurbulence;
        }
        else
        {
            // StrengthSettings is indexed by the enum's integer value, so the array order must
            // follow WeatherStrengthType.
            IndividualWindSettingsStruct windSettingStruct = GlobalGameSettingsGameData.Instance.WindSettings.StrengthSettings[(int)m_strengthType];
            m_strength = windSettingStruct.Strength;
            m_turbulence = windSettingStruct.Turbulence;
        }

        // Calculate extra variables
        m_oceanWindSpeed = GetOceanWindSpeedFromWindStrength();
    }

    /// <summary>
    /// A custom strength snaps to the nearest preset here, so its ocean speed is that preset's
    /// value.
    /// </summary>
    private float GetOceanWindSpeedFromWindStrength()
    {
        // Find right strength type by the strength
        WeatherStrengthType strengthType = GetClosestStrengthType();

        return GlobalGameSettingsGameData.Instance.WindSettings.StrengthSettings[(int)strengthType].OceanWindSpeed;
    }

    /// <summary>
    /// Scans every preset for the smallest absolute strength difference; the strict less-than keeps
    /// the earliest index on ties, and an empty array returns -1 cast to the enum. With presets 0,
    /// 5 and 10 and strength 6, the differences are 6, 1 and 4, giving index 1.
    /// </summary>
    public WeatherStrengthType GetClosestStrengthType()
    {
        IndividualWindSettingsStruct[] windStrengths = GlobalGameSettingsGameData.Instance.WindSettings.StrengthSettings;
        int minimumStrengthSetting = -1;
        float minimumStrengthDifferenceSq = float.MaxValue;
        for (int i = 0; i < windStrengths.Length; ++i)
        {
            float diffSq = Mathf.Abs(m_strength - windStrengths[i].Strength);
            if (diffSq < minimumStrengthDifferenceSq)
            {
                minimumStrengthDifferenceSq = diffSq;
                minimumStrengthSetting = i;
            }
        }

        return (WeatherStrengthType)minimumStrengthSetting;
    }

    /// <summary>
    /// Copies the derived ocean wind speed too, so it is not recomputed.
    /// </summary>
    public override void CopyFrom(WindSetting toCopy)
    {
        m_strengthType = toCopy.m_strengthType;
        m_directionType = toCopy.m_directionType;
        m_angle = toCopy.m_angle;
        m_strength = toCopy.m_strength;
        m_turbulence = toCopy.m_turbulence;
        m_oceanWindSpeed = toCopy.m_oceanWindSpeed;
    }

    /// <summary>
    /// Two calm settings match whatever their angles; otherwise only strength, turbulence and angle
    /// are compared, leaving out types and ocean speed.
    /// </summary>
    protected override bool Equals(WindSetting other)
    {
        if (!IsActive && !other.IsActive)
        {
            return true;
        }

        return m_strength == other.m_strength && m_turbulence == other.m_turbulence && m_angle == other.m_angle;
    }

    public class WindTransition : WeatherPropertyTransition<WindSetting>
    {
        public WindTransition()
        {

        }

        /// <summary>
        /// A calm start takes the goal angle so the blend does not sweep from an arbitrary
        /// direction; the goal's strength type is applied at once rather than blended.
        /// </summary>
        protected override void InitializeTransition()
        {
            if(!m_startSetting.IsActive) // So the angle won't flare up
            {
                m_startSetting.m_angle = m_goalSetting.m_angle;
            }
            if(m_goalSetting.IsActive)
            {
                m_currentSetting.m_strengthType = m_goalSetting.m_strengthType;
            }
        }

        /// <summary>
        /// Scales the global transition time by the strength change relative to the Extreme preset:
        /// with Extreme 10, time 20 and strength going 2 to 7, the result is 0.5 × 20 = 10; equal
        /// strengths give 0.
        /// </summary>
        protected override float GetRequiredTransitionTime()
        {
            // Calculate transition time
            // Transit to a very windy setting
            IndividualWindSettingsStruct windSettingStruct = GlobalGameSettingsGameData.Instance.WindSettings.StrengthSettings[(int)
                WeatherStrengthType.Extreme];

            float maximumGoalChange = windSettingStruct.Strength;
            float windChangeTransitionTime = GlobalGameSettingsGameData.Instance.WindSettings.TransitionTime;

            // Calculate scaled transition time
            // f(t) = t * |(goal.strength - start.strength) / maximumGoalChange|
            float strengthChange = m_goalSetting.m_strength - m_startSetting.m_strength;
            float scaledTransitionTime = Mathf.Abs(strengthChange / maximumGoalChange);

            return scaledTransitionTime * windChangeTransitionTime;
        }

        /// <summary>
        /// The angle is blended in degrees with LerpAngle so it takes the shorter way round, for
        /// example 350 to 10 passing through 0, then converted back to radians.
        /// </summary>
        protected override void UpdateTransition(float progress)
        {
            m_currentSetting.m_strength = Mathf.Lerp(m_startSetting.m_strength, m_goalSetting.m_strength, progress);
            m_currentSetting.m_turbulence = Mathf.Lerp(m_startSetting.m_turbulence, m_goalSetting.m_turbulence, progress);
            m_currentSetting.m_oceanWindSpeed = Mathf.Lerp(m_startSetting.m_oceanWindSpeed, m_goalSetting.m_oceanWindSpeed,
                progress);
            m_currentSetting.m_angle = Mathf.LerpAngle(m_startSetting.m_angle * Mathf.Rad2Deg, m_goalSetting.m_angle * Mathf.Rad2Deg, progress) * Mathf.Deg2Rad;

        }
    }
}
