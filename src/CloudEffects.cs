using UnityEngine;

/// <summary>
/// The view effects of clouds: their colour levels for each strength.
/// </summary>
[System.Serializable]
public class CloudEffects
{
    [SerializeField] ColorLevelEffects m_cloudColorLevels = new ColorLevelEffects();

    public ColorLevelEffects CloudColorLevels { get { return m_cloudColorLevels; } }

    public void Initialize()
    {
        m_cloudColorLevels.Initialize();
    }
}
