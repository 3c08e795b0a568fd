/*
 * Resolves a serialized GUID to affliction type data. Through AfflictionTypeComponent it exposes
 * the display name, icon, associated attribute, hard-counter type and the Afflictions list.
 * Resolution is lazy: Data and AfflictionTypeComponent call AssignReference only while m_data is
 * null. AssignReference always leaves m_data set, either to the found object or to
 * AfflictionTypeGameData.Empty.
 */
using Onyx;
using System;
using System.Collections.Generic;

namespace Game.GameData
{
  [Serializable]
  public class AfflictionTypeGameDataReference : GameDataReference
  {
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("7e2ef43a-1bbc-4ed1-baf6-6c69412b2132")
    };
    /// <summary>
    /// The cached result of AssignReference; it is null only before the first resolution.
    /// </summary>
    private AfflictionTypeGameData m_data;

    public AfflictionTypeGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AfflictionTypeGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AfflictionTypeGameData Data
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
      // Null after the as cast means either that no object exists for this ID or that the object
      // is of a different type.
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AfflictionTypeGameData;
      if (this.m_data != null)
        return;
      this.m_data = AfflictionTypeGameData.Empty;
      // In the editor the ID is left as is; at play time it is cleared to Guid.Empty.
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    public AfflictionTypeComponent AfflictionTypeComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AfflictionTypeComponent;
        this.AssignReference();
        return this.m_data.AfflictionTypeComponent;
      }
    }

    public int DisplayName
    {
      get
      {
        return this.AfflictionTypeComponent.DisplayName;
      }
    }

    public string GetDisplayName()
    {
      return this.AfflictionTypeComponent.GetDisplayName();
    }

    public string GetDisplayName(Gender gender)
    {
      return this.AfflictionTypeComponent.GetDisplayName(gender);
    }

    public string Icon
    {
      get
      {
        return this.AfflictionTypeComponent.Icon;
      }
    }

    public AttributeGameData AssociatedAttribute
    {
      get
      {
        return this.AfflictionTypeComponent.AssociatedAttribute;
      }
    }

    public Guid AssociatedAttributeID
    {
      get
      {
        return this.AfflictionTypeComponent.AssociatedAttributeID;
      }
    }

    /// <summary>
    /// HardCountersType is itself an AfflictionTypeGameData, and HardCountersTypeID is the GUID the
    /// component holds for it.
    /// </summary>
    public AfflictionTypeGameData HardCountersType
    {
      get
      {
        return this.AfflictionTypeComponent.HardCountersType;
      }
    }

    public Guid HardCountersTypeID
    {
      get
      {
        return this.AfflictionTypeComponent.HardCountersTypeID;
      }
    }

    public List<AfflictionGameData> Afflictions
    {
      get
      {
        return this.AfflictionTypeComponent.Afflictions;
      }
    }
  }
}
