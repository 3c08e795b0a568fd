/*
 * Wraps a serialized GUID that points at AI targeting preference data and resolves it on first
 * use. It exposes the component's display string, targeting script calls and supported filters.
 * Every forwarding member goes through AITargetingPreferenceComponent, which triggers
 * AssignReference when nothing is cached. AssignReference always leaves m_data non-null (either
 * the found object or the Empty one), so these members never dereference a null m_data.
 */
using OEIFormats.FlowCharts;
using Onyx;
using System;
using System.Collections.Generic;

namespace Game.GameData
{
  [Serializable]
  public class AITargetingPreferenceGameDataReference : GameDataReference
  {
    /// <summary>
    /// The only data type this reference accepts, returned by GetDataTypes.
    /// </summary>
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("9186ab65-ea4c-4ccc-91ba-c2c97a00aead")
    };
    private AITargetingPreferenceGameData m_data;

    public AITargetingPreferenceGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AITargetingPreferenceGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AITargetingPreferenceGameData Data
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
      // The as cast yields null both when nothing is found for the ID and when the found object is
      // of another type; either case falls back to Empty.
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AITargetingPreferenceGameData;
      if (this.m_data != null)
        return;
      this.m_data = AITargetingPreferenceGameData.Empty;
      // In the editor the stored ID is left unchanged; only at play time is it cleared to
      // Guid.Empty.
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    public AITargetingPreferenceComponent AITargetingPreferenceComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AITargetingPreferenceComponent;
        this.AssignReference();
        return this.m_data.AITargetingPreferenceComponent;
      }
    }

    public int DisplayString
    {
      get
      {
        return this.AITargetingPreferenceComponent.DisplayString;
      }
    }

    public string GetDisplayString()
    {
      return this.AITargetingPreferenceComponent.GetDisplayString();
    }

    public string GetDisplayString(Gender gender)
    {
      return this.AITargetingPreferenceComponent.GetDisplayString(gender);
    }

    public List<ScriptCall> TargetingPreference
    {
      get
      {
        return this.AITargetingPreferenceComponent.TargetingPreference;
      }
    }

    public List<CustomAITargetingFilterGameData> SupportedTargetingFilters
    {
      get
      {
        return this.AITargetingPreferenceComponent.SupportedTargetingFilters;
      }
    }
  }
}
