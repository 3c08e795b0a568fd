/*
 * Every lookup reads GlobalGameSettingsGameData.Instance at the moment of the call, so changed
 * settings take effect on the next call. The per-type getters map a precipitation or air condition
 * type to its settings block and return null for any type without one. The strength getters use
 * the strength enum's int value as a table index and fall back to 0 or null when the block or
 * index is missing. The three closest-strength methods copy one table's values into a float array
 * and share a single nearest-value search.
 */
using UnityEngine;
using Game.GameData;

/// <summary>
/// Looks up the weather presets of the global game settings: the value of a preset strength for
/// clouds, precipitation and air conditions, the preset nearest to a given value, and transition
/// times. Preset tables are indexed by WeatherStrengthType (Inactive to Extreme).
/// </summary>
public static class WeatherHelper
{
    /// <summary>
    /// The cloud preset whose density is nearest; on a tie the lower one wins.
    /// </summary>
    public static WeatherStrengthType GetCloudClosestStrengthType(float density)
    {
        IndividualCloudSettingsStruct[] settings = GlobalGameSettingsGameData.Instance.CloudSettings.StrengthSettings;
        // When there are no strength settings, the array is empty and the search returns index 0.
        float[] values = new float[settings != null ? settings.Length : 0];
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = settings[i].Density;
        }
        return GetClosestStrengthType(values, density);
    }

    public static PrecipitationTypeSettingsStruct GetPrecipitationSettings(PrecipitationType precipitationType)
    {
        // None, and any other type not listed, gives null; callers turn this into a zero strength,
        // a zero transition time or index 0.
        switch (precipitationType)
        {
            case PrecipitationType.Rain:
                return GlobalGameSettingsGameData.Instance.RainSettings;
            case PrecipitationType.Snow:
                return GlobalGameSettingsGameData.Instance.SnowSettings;
            case PrecipitationType.Hail:
                return GlobalGameSettingsGameData.Instance.HailSettings;
            default:
                return null;
        }
    }

    public static float GetPrecipitationStrength(PrecipitationType precipitationType, WeatherStrengthType strengthType)
    {
        PrecipitationTypeSettingsStruct settings = GetPrecipitationSettings(precipitationType);
        // The enum's int value is the table index: the strength type with value 2 reads element 2.
        // An index outside the table gives 0 instead of throwing.
        int index = (int)strengthType;
        if (settings == null || settings.StrengthSettings == null || index < 0 || index >= settings.StrengthSettings.Length)
        {
            return 0.0f;
        }
        return settings.StrengthSettings[index].Strength;
    }

    public static float GetPrecipitationTransitionTime(PrecipitationType precipitationType)
    {
        PrecipitationTypeSettingsStruct settings = GetPrecipitationSettings(precipitationType);
        // A type without settings transitions in zero time, so PrecipitationTransition then
        // computes a required time of zero.
        return settings != null ? settings.TransitionTime : 0.0f;
    }

    public static WeatherStrengthType GetPrecipitationClosestStrengthType(PrecipitationType precipitationType, float strength)
    {
        PrecipitationTypeSettingsStruct settings = GetPrecipitationSettings(precipitationType);
        // A null settings block or table leaves the value array empty, which the search maps to
        // index 0.
        IndividualPrecipitationTypeSettingsStruct[] strengths = settings != null ? settings.StrengthSettings : null;
        float[] values = new float[strengths != null ? strengths.Length : 0];
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = strengths[i].Strength;
        }
        return GetClosestStrengthType(values, strength);
    }

    public static AirConditionTypeSettingsStruct GetAirConditionSettings(AirConditionType airConditionType)
    {
        // Any type other than Fog and Dust gives null.
        switch (airConditionType)
        {
            case AirConditionType.Fog:
                return GlobalGameSettingsGameData.Instance.FogSettings;
            case AirConditionType.Dust:
                return GlobalGameSettingsGameData.Instance.DustSettings;
            default:
                return null;
        }
    }

    /// <summary>
    /// The preset of the air condition at the strength, or null when there is none.
    /// </summary>
    public static IndividualAirConditionTypeSettingsStruct GetAirConditionStrength(AirConditionType airConditionType, WeatherStrengthType strengthType)
    {
        AirConditionTypeSettingsStruct settings = GetAirConditionSettings(airConditionType);
        int index = (int)strengthType;
        // Same bounds rule as for precipitation, but a miss returns null, so callers must check
        // the result.
        if (settings == null || settings.StrengthSettings == null || index < 0 || index >= settings.StrengthSettings.Length)
        {
            return null;
        }
        return settings.StrengthSettings[index];
    }

    public static float GetAirConditionTransitionTime(AirConditionType airConditionType)
    {
        AirConditionTypeSettingsStruct settings = GetAirConditionSettings(airConditionType);
        // A type without settings transitions in zero time.
        return settings != null ? settings.TransitionTime : 0.0f;
    }

    public static WeatherStrengthType GetAirConditionClosestStrengthType(AirConditionType airConditionType, float strength)
    {
        AirConditionTypeSettingsStruct settings = GetAirConditionSettings(airConditionType);
        IndividualAirConditionTypeSettingsStruct[] strengths = settings != null ? settings.StrengthSettings : null;
        // Copies only the Strength of each preset; the table's order defines which strength type
        // each value stands for.
        float[] values = new float[strengths != null ? strengths.Length : 0];
        for (int i = 0; i < values.Length; ++i)
        {
            values[i] = strengths[i].Strength;
        }
        return GetClosestStrengthType(values, strength);
    }

    /// <summary>
    /// The index of the nearest value; an empty table gives Inactive.
    /// </summary>
    private static WeatherStrengthType GetClosestStrengthType(float[] values, float value)
    {
        int closest = 0;
        // Starting at float.MaxValue lets the first finite difference win. The strict less-than
        // keeps the earlier index on a tie: value 0.5 against {0, 1} gives differences 0.5 and
        // 0.5, so index 0 wins. A NaN value compares false every time and leaves index 0.
        float closestDifference = float.MaxValue;
        for (int i = 0; i < values.Length; ++i)
        {
            float difference = Mathf.Abs(value - values[i]);
            if (difference < closestDifference)
            {
                closestDifference = difference;
                closest = i;
            }
        }
        // The array index is cast straight to the enum, so table position i stands for the
        // strength type with value i.
        return (WeatherStrengthType)closest;
    }
}
