/*
 * Resolves a serialized GUID to ability audio event list data and exposes, through it, the sound
 * event arrays for each ability stage. The data object carries two components.
 * AbilityAudioEventListComponent supplies every stage array and the single-projectile flag, while
 * AudioEventListComponent is only passed through. Resolution happens once, on the first read of
 * Data or of either component property, and the result (the found object or Empty) is cached in
 * m_data.
 */
using Onyx;
using System;

namespace Game.GameData
{
  [Serializable]
  public class AbilityAudioEventListGameDataReference : GameDataReference
  {
    private static Guid[] s_dataTypeIDs = new Guid[1]
    {
      new Guid("d990c706-8932-406b-8d15-a56dfc7496c6")
    };
    private AbilityAudioEventListGameData m_data;

    public AbilityAudioEventListGameDataReference()
    {
    }

    public override Guid[] GetDataTypes()
    {
      return AbilityAudioEventListGameDataReference.s_dataTypeIDs;
    }

    protected override GameDataObject GetGameDataObject()
    {
      return this.Data;
    }

    public AbilityAudioEventListGameData Data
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
      // A null result here covers both a missing ID and an object of another type. The fallback is
      // the shared Empty object, and only during play is the ID also reset to Guid.Empty.
      this.m_data = ResourceManager.GetGameDataObject(this.ID) as AbilityAudioEventListGameData;
      if (this.m_data != null)
        return;
      this.m_data = AbilityAudioEventListGameData.Empty;
      if (!UnityEngine.Application.isPlaying)
        return;
      this.ID = Guid.Empty;
    }

    public AbilityAudioEventListComponent AbilityAudioEventListComponent
    {
      get
      {
        // Checking m_data before calling AssignReference limits the lookup to a single call per
        // reference. After AssignReference m_data is never null, so the second access cannot fail
        // on m_data itself.
        if (this.m_data != null)
          return this.m_data.AbilityAudioEventListComponent;
        this.AssignReference();
        return this.m_data.AbilityAudioEventListComponent;
      }
    }

    public AudioEventListComponent AudioEventListComponent
    {
      get
      {
        if (this.m_data != null)
          return this.m_data.AudioEventListComponent;
        this.AssignReference();
        return this.m_data.AudioEventListComponent;
      }
    }

    /// <summary>
    /// Each stage property goes through AbilityAudioEventListComponent, so reading any of them
    /// resolves the reference if it has not been resolved yet.
    /// </summary>
    public DelayedSoundEvent[] BeginCastingAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.BeginCastingAudioEvents;
      }
    }

    /// <summary>
    /// The casting and active stages use LoopingSoundEvent arrays, while the other stages use
    /// DelayedSoundEvent arrays.
    /// </summary>
    public LoopingSoundEvent[] CastingAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.CastingAudioEvents;
      }
    }

    public DelayedSoundEvent[] ActivateCasterAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.ActivateCasterAudioEvents;
      }
    }

    public DelayedSoundEvent[] ActivateTargetAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.ActivateTargetAudioEvents;
      }
    }

    public DelayedSoundEvent[] HitAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.HitAudioEvents;
      }
    }

    public DelayedSoundEvent[] ImpactAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.ImpactAudioEvents;
      }
    }

    public LoopingSoundEvent[] ActiveAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.ActiveAudioEvents;
      }
    }

    public DelayedSoundEvent[] PulseAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.PulseAudioEvents;
      }
    }

    public DelayedSoundEvent[] BounceAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.BounceAudioEvents;
      }
    }

    public DelayedSoundEvent[] DeactivateAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.DeactivateAudioEvents;
      }
    }

    public DelayedSoundEvent[] ScriptedInteractionAudioEvents
    {
      get
      {
        return this.AbilityAudioEventListComponent.ScriptedInteractionAudioEvents;
      }
    }

    public bool ApplyToSingleProjectile
    {
      get
      {
        return this.AbilityAudioEventListComponent.ApplyToSingleProjectile;
      }
    }
  }
}
