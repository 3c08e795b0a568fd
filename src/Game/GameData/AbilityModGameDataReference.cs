/*
 * Resolves a serialized GUID to ability mod data and exposes the mod's type, numeric value, status
 * effects and visual effect replacements. AssignReference runs on the first read of Data or
 * AbilityModComponent and caches either the found AbilityModGameData or the shared Empty object.
 * The four value properties all read through AbilityModComponent, so they also trigger resolution
 * when needed.
 */
using Onyx;
using System;
using System.Collections.Generic;

namespace Game.GameData
{
  [Serializable]
  public class AbilityModGameDataReference : GameDataReference
  {
    /// <summary>
    /// The accepted data type list returned by GetDataTypes.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("e1853093-53ca-427d-8e42-bfcb8318b786")
    };
    private AbilityModGameData m_data;

    public AbilityModGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AbilityModGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AbilityModGameData Data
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
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AbilityModGameData;
      if (this.m_data != null)
        return;
      this.m_data = AbilityModGameData.Empty;
      // Only at play time is the unresolved ID cleared. Outside play the stored ID is kept, so
      // calling AssignReference again retries the same ID.
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    public AbilityModComponent AbilityModComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AbilityModComponent;
        this.AssignReference();
        return this.m_data.AbilityModComponent;
      }
    }

    public AbilityModType Type
    {
      get
      {
        return this.AbilityModComponent.Type;
      }
    }

    public float Value
    {
      get
      {
        return this.AbilityModComponent.Value;
      }
    }

    public List<StatusEffectGameData> StatusEffects
    {
      get
      {
        return this.AbilityModComponent.StatusEffects;
      }
    }

    public ReplacedVisualEffect[] ReplacedVisualEffects
    {
      get
      {
        return this.AbilityModComponent.ReplacedVisualEffects;
      }
    }
  }
}
