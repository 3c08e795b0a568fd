using UnityEngine;

/// <summary>
/// The view effects of rain: its colour levels for each strength.
/// </summary>
[System.Serializable]
public class RainEffects
{
    [SerializeField] ColorLevelEffects m_rainColorLevels = new ColorLevelEffects();

    public ColorLevelEffects RainColorLevels { get { return m_rainColorLevels; } }

    public void Initialize()
    {
        m_rainColorLevels.Initialize();
    }
}
