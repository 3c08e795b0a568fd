/*
 * Routes an ability's audio to the global audio manager at each stage of its life: bank loading,
 * cast start, an early end, activation on a caster and a target or point, looping toggle and beam
 * effects, impacts, hits, pulses and projectiles. Nearly every call first returns quietly when the
 * ability or its audio event list is missing or empty. It then hands one of the list's event
 * arrays to be played or stopped on a game object or at a position. Casting events started by
 * PlayBeginCast are stopped either by PlayEndCastEarly or by activation, and looping events by
 * deactivation or StopLoopingEvents. Callers reach the single manager through the static Instance.
 */
using Game;
using Game.GameData;
using Onyx;
using UnityEngine;

public class AbilityAudioManager
{
    //-----------------------------------------------------------------
    public AbilityAudioManager()
    {
        // Each construction replaces the static Instance, so the most recently constructed manager
        // is the one every caller reaches.
        Instance = this;
    }

    //-----------------------------------------------------------------
    private AbilityAudioComponent m_defaultData
    {
        // Read on every access from the game audio manager's settings, with no cache of its own,
        // so it always reflects the settings data current at that moment.
        get { return SingletonBehavior<GameAudioManager>.Instance.settingsData.AbilityAudioComponent; }
    }

    //-----------------------------------------------------------------
    public static AbilityAudioManager Instance { get; private set; }

    //-----------------------------------------------------------------
    public void PreloadDefaultData(AudioSoundBank globalSoundBank)
    {
        // Skips silently when there is no bank to load into or no default ability audio settings.
        if (globalSoundBank == null || m_defaultData == null)
            return;

        // Only the shared ability bank is loaded here; per-ability banks go through LoadData and
        // UnloadData.
        globalSoundBank.LoadBank(m_defaultData.SharedAbilitySoundBank);
    }

    //-----------------------------------------------------------------
    public void LoadData(GenericAbility ability)
    {
        // Bank loading is only done on the main thread; a call from any other thread returns
        // without loading anything.
        if (!GameState.IsMainThread)
            return;

        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        SingletonBehavior<GlobalAudioManager>.Instance.LoadBank(ability.AudioEventList.SoundBank, true);
    }

    //-----------------------------------------------------------------
    public void UnloadData(GenericAbility ability)
    {
        if (!GameState.IsMainThread)
            return;

        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;
        
        // Mirrors LoadData: the same bank, and the same thread and null rules apply.
        SingletonBehavior<GlobalAudioManager>.Instance.UnloadBank(ability.AudioEventList.SoundBank);
    }

    //-----------------------------------------------------------------
    public void PlayBeginCast(GenericAbility ability, GameObject caster)
    {
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        // Begin events play once; the casting events that follow are left playing on the caster
        // until PlayEndCastEarly or an activation stops them.
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.BeginCastingAudioEvents, caster);
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.CastingAudioEvents, caster);
    }

    //-----------------------------------------------------------------
    public void PlayEndCastEarly(GenericAbility ability, GameObject caster)
    {
        // Like the other play methods, this does nothing when the ability or its event list is missing.
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        // Only the casting events are stopped; begin events already played are left alone and no
        // activation sounds play.
        SingletonBehavior<GlobalAudioManager>.Instance.StopGameDataEvents(ability.AudioEventList.CastingAudioEvents, caster);
    }

    //-----------------------------------------------------------------
    public void PlayActivate(GenericAbility ability, GameObject caster, GameObject target)
    {
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        // The caster side runs first, so the casting sounds are stopped before the activation
        // sounds begin; the target sounds then play on the target object.
        PlayCasterActivate(ability, caster);
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ActivateTargetAudioEvents, target);
    }

    //-----------------------------------------------------------------
    public void PlayActivate(GenericAbility ability, GameObject caster, Vector3 target)
    {
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        PlayCasterActivate(ability, caster);
        // Same as the object overload, but the target sounds play at a world position, for
        // abilities aimed at a point.
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ActivateTargetAudioEvents, target);
    }

    //-----------------------------------------------------------------
    private void PlayCasterActivate(GenericAbility ability, GameObject caster)
    {
        // This stop, not PlayEndCastEarly, is what ends the casting events for a cast that reaches
        // activation.
        SingletonBehavior<GlobalAudioManager>.Instance.StopGameDataEvents(ability.AudioEventList.CastingAudioEvents, caster);
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ActivateCasterAudioEvents, caster);
    }

    //-----------------------------------------------------------------
	private void PlayLoopingActivate(GenericAbility ability, GameObject target)
	{
		// Shared by toggle, beam and projectile activation: starts the ability's active events on
		// the given object, which PlayDeactivate or StopLoopingEvents later stop.
		if(ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
			return;

        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ActiveAudioEvents, target);
	} 
	
	//-----------------------------------------------------------------
	private void PlayDeactivate(GenericAbility ability, GameObject target)
	{
		if(ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
			return;

		// Unlike the other methods, this one checks that the global audio manager instance exists
		// before using it, and does nothing when it does not.
		if(SingletonBehavior<GlobalAudioManager>.Instance)
		{
			SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.DeactivateAudioEvents, target);
			SingletonBehavior<GlobalAudioManager>.Instance.StopGameDataEvents(ability.AudioEventList.ActiveAudioEvents, target);
		}
	} 

    //-----------------------------------------------------------------
	public void PlayImpact(GenericAbility ability, Vector3 target)
	{
		if(ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
			return;

        // Impacts play at a position rather than on an object.
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ImpactAudioEvents, target);
    } 

    //-----------------------------------------------------------------
    public void PlayHit(GenericAbility ability, GameObject target)
	{
		if(ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
			return;

        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.HitAudioEvents, target);
	} 
    //-----------------------------------------------------------------
    public void PlayPulse(GenericAbility ability, Vector3 target)
    {
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.PulseAudioEvents, target);
    }

    //-----------------------------------------------------------------
    public void PlayScriptedInteractionSelect(Game.GameData.GenericAbilityGameData ability)
    {
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        // The scripted-interaction events are preferred; when that array is null or has no
        // entries, the activate-target events play instead. Both are played with no game object
        // passed.
        if (ability.AudioEventList.ScriptedInteractionAudioEvents != null && ability.AudioEventList.ScriptedInteractionAudioEvents.Length > 0)
        {
            SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ScriptedInteractionAudioEvents, null);
        }
        else
        {
            SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(ability.AudioEventList.ActivateTargetAudioEvents, null);
        }
    }

    //-----------------------------------------------------------------
    public void PlayToggleActivate(GenericAbility ability, GameObject caster)
    {
        // Toggles and beams share the looping paths, so their sounds come from the
        // ActiveAudioEvents and DeactivateAudioEvents arrays.
        PlayLoopingActivate(ability, caster);
    }

    //-----------------------------------------------------------------
    public void PlayToggleDeactivate(GenericAbility ability, GameObject caster)
    {
        PlayDeactivate(ability, caster);
    }

    //-----------------------------------------------------------------
    public void PlayBeamActivate(GenericAbility ability, GameObject caster)
    {
        PlayLoopingActivate(ability, caster);
    }

    //-----------------------------------------------------------------
    public void PlayBeamDeactivate(GenericAbility ability, GameObject caster)
    {
        PlayDeactivate(ability, caster);
    }

    //-----------------------------------------------------------------
    public void PlayProjectileActivate(Projectile projectile)
    {
        // A projectile needs an ability of origin with a non-empty event list; otherwise nothing
        // plays.
        if (projectile == null || projectile.AbilityOrigin == null || DataObject.IsNullOrEmpty(projectile.AbilityOrigin.AudioEventList))
            return;

        // With ApplyToSingleProjectile set, only the projectile at index 0 makes sound: in a
        // volley with indexes 0, 1 and 2, indexes 1 and 2 return here. The same check guards
        // bounce and deactivation, so start and stop stay on the same projectile.
        if (projectile.AbilityOrigin.AudioEventList.ApplyToSingleProjectile && projectile.Index != 0)
            return;

        PlayLoopingActivate(projectile.AbilityOrigin, projectile.gameObject);
    }

    //-----------------------------------------------------------------
    public void PlayProjectileBounce(Projectile projectile)
    {
        if (projectile == null || projectile.AbilityOrigin == null || DataObject.IsNullOrEmpty(projectile.AbilityOrigin.AudioEventList))
            return;

        if (projectile.AbilityOrigin.AudioEventList.ApplyToSingleProjectile && projectile.Index != 0)
            return;

        // Bounce sounds play at the projectile's current world position, not on the projectile
        // object.
        SingletonBehavior<GlobalAudioManager>.Instance.PlayGameDataEvents(projectile.AbilityOrigin.AudioEventList.BounceAudioEvents, projectile.transform.position);
    }

    //-----------------------------------------------------------------
    public void PlayProjectileDeactivate(Projectile projectile)
    {
        if (projectile == null || projectile.AbilityOrigin == null || DataObject.IsNullOrEmpty(projectile.AbilityOrigin.AudioEventList))
            return;

        if (projectile.AbilityOrigin.AudioEventList.ApplyToSingleProjectile && projectile.Index != 0)
            return;

        PlayDeactivate(projectile.AbilityOrigin, projectile.gameObject);
    }

    //-----------------------------------------------------------------
    public void SetRTPCValue(string name, float value, GameObject caster)
    {
        // Passes straight through with no null checks; the caster is the object the parameter is
        // set on.
        SingletonBehavior<GlobalAudioManager>.Instance.SetParameter(name, value, caster);
    }

    //-----------------------------------------------------------------
    public void StopLoopingEvents(GenericAbility ability, GameObject target)
    {
        // Like the other play methods, this does nothing when the ability or its event list is missing.
        if (ability == null || DataObject.IsNullOrEmpty(ability.AudioEventList))
            return;

        // Only the active events are stopped; unlike PlayDeactivate, no deactivate events play.
        SingletonBehavior<GlobalAudioManager>.Instance.StopGameDataEvents(ability.AudioEventList.ActiveAudioEvents, target);
    }
}
