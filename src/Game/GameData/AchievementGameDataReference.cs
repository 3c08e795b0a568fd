/*
 * Resolves a serialized GUID to AchievementGameData on first use. It exposes the object's
 * inherited ChallengeComponent, its AchievementComponent and the achievement API name. The
 * resolved object, or AchievementGameData.Empty when nothing of that type is found, is cached in
 * m_data. At play time a failed lookup also clears the ID.
 */
using Onyx;
using System;

namespace Game.GameData
{
  [Serializable]
  public class AchievementGameDataReference : GameDataReference
  {
    /// <summary>
    /// Matches the string in AchievementGameData.DataTypeID, written here as a literal.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("577d44df-190b-429f-a21d-d667f1e120a7")
    };
    private AchievementGameData m_data;

    public AchievementGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AchievementGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AchievementGameData Data
    {
      get
      {
        if (this.m_data != null)
          return this.m_data;
        this.AssignReference();
        return this.m_data;
      }
    }

    public override void AssignReference()
    {
      base.AssignReference();
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AchievementGameData;
      if (this.m_data != null)
        return;
      this.m_data = AchievementGameData.Empty;
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    /// <summary>
    /// ChallengeComponent comes from the ChallengeGameData base of the resolved object.
    /// </summary>
    public ChallengeComponent ChallengeComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.ChallengeComponent;
        this.AssignReference();
        return this.m_data.ChallengeComponent;
      }
    }

    public AchievementComponent AchievementComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AchievementComponent;
        this.AssignReference();
        return this.m_data.AchievementComponent;
      }
    }

    public string AchievementAPIName
    {
      get
      {
        return this.AchievementComponent.AchievementAPIName;
      }
    }
  }
}
