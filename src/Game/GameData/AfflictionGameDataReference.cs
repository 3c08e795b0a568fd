/*
 * Resolves a serialized GUID to affliction data and exposes its AfflictionComponent and
 * StatusEffectComponent, plus the affliction's display name, icon, type and UI flag. The first
 * read of Data or either component property calls AssignReference. That call stores the found
 * AfflictionGameData or the shared Empty object in m_data, so later reads reuse it. The value
 * properties and the GetDisplayName overloads all read through AfflictionComponent.
 */
using Onyx;
using System;

namespace Game.GameData
{
  [Serializable]
  public class AfflictionGameDataReference : GameDataReference
  {
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("97b05fe6-7232-43d5-8aa2-b1df0179fe98")
    };
    private AfflictionGameData m_data;

    public AfflictionGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AfflictionGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AfflictionGameData Data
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
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AfflictionGameData;
      if (this.m_data != null)
        return;
      this.m_data = AfflictionGameData.Empty;
      // Falls back to Empty in every case, but resets ID to Guid.Empty only while the application
      // is playing.
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    public AfflictionComponent AfflictionComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AfflictionComponent;
        this.AssignReference();
        return this.m_data.AfflictionComponent;
      }
    }

    public StatusEffectComponent StatusEffectComponent
    {
      get
      {
        // StatusEffectComponent is only passed through; none of the value members here read from
        // it.
        if (this.m_data != null)
          return this.m_data.StatusEffectComponent;
        this.AssignReference();
        return this.m_data.StatusEffectComponent;
      }
    }

    public int DisplayName
    {
      get
      {
        return this.AfflictionComponent.DisplayName;
      }
    }

    public string GetDisplayName()
    {
      return this.AfflictionComponent.GetDisplayName();
    }

    public string GetDisplayName(Gender gender)
    {
      return this.AfflictionComponent.GetDisplayName(gender);
    }

    public string Icon
    {
      get
      {
        return this.AfflictionComponent.Icon;
      }
    }

    /// <summary>
    /// AfflictionType returns the type object and AfflictionTypeID returns its GUID, both as held
    /// by the component.
    /// </summary>
    public AfflictionTypeGameData AfflictionType
    {
      get
      {
        return this.AfflictionComponent.AfflictionType;
      }
    }

    public Guid AfflictionTypeID
    {
      get
      {
        return this.AfflictionComponent.AfflictionTypeID;
      }
    }

    public bool IsThinUI
    {
      get
      {
        return this.AfflictionComponent.IsThinUI;
      }
    }
  }
}
