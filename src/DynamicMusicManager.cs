/*
 * Routes dynamic music work to an ambient and a combat sub-manager: initialization, reset,
 * per-update states and tracks, and Wwise music sync callbacks are all passed to both in turn.
 * InitializeDefaultValues must run first, since it sets up both managers on the emitter and builds
 * the callback mask and delegate. The MusicEventCallbackTypes and MusicEventCallback properties
 * hand those out, and they match the parameters of GlobalMusicManager.PostGlobalMusicEvent. Until
 * initialization the mask is 0, so every incoming callback is dropped.
 */
using UnityEngine;
using Game.GameData;

//// <summary>
/// Ensures music getting played is dynamic and responsive, and switches music depending on area or status
/// </summary>
public class DynamicMusicManager
{
    //
    // Properties
    //
    public uint MusicEventCallbackTypes { 
        get {return m_musicEventCallbackTypes;}
    }
    public AkCallbackManager.EventCallback MusicEventCallback {
        get {return m_musicEventCallback;}
    }
    public DynamicAmbientMusicManager AmbientMusic {
        get {return m_ambientMusicManager;}
    }
    public DynamicCombatMusicManager CombatMusic {
        get {return m_combatMusicManager;}
    }
    //
    // Private data
    //
    private DynamicAmbientMusicManager m_ambientMusicManager = new DynamicAmbientMusicManager();
    private DynamicCombatMusicManager m_combatMusicManager = new DynamicCombatMusicManager();

    /// <summary>
    /// Bit mask of AkCallbackType flags; HandleMusicEventCallback ignores any callback whose type
    /// shares no bit with it.
    /// </summary>
    private uint m_musicEventCallbackTypes;
    private AkCallbackManager.EventCallback m_musicEventCallback;
    //
    // Public methods
    //
    public void  InitializeDefaultValues(GameObject musicAudioEmitter) {
        m_ambientMusicManager.InitializeDefaultValues(musicAudioEmitter);
        m_combatMusicManager.InitializeDefaultValues(musicAudioEmitter);

        m_musicEventCallbackTypes = (uint)(AkCallbackType.AK_MusicSyncBeat | 
            AkCallbackType.AK_MusicSyncBar | 
            AkCallbackType.AK_MusicSyncGrid | 
            AkCallbackType.AK_MusicSyncUserCue);
        // Built once per initialization, so every read of MusicEventCallback returns this same
        // delegate instance.
        m_musicEventCallback = new AkCallbackManager.EventCallback(HandleMusicEventCallback);
    }
    public void Reset() {
        m_ambientMusicManager.Reset();
        m_combatMusicManager.Reset();
    }
    public void Update( bool isAmbientTrackActive, DynamicAmbientMusicGameData ambientTrack, DynamicAmbientMusicStateItem ambientConditionalizedStates,
                        bool isCombatTrackActive, DynamicCombatMusicGameData combatTrack, DynamicCombatMusicStateItem combatConditionalizedStates) {
        // Each manager gets its conditionalized states before its own Update call, so that call
        // runs with the states passed in this same pass.
        m_ambientMusicManager.UpdateConditionalizedStates(ambientConditionalizedStates);
        m_ambientMusicManager.Update( isAmbientTrackActive, ambientTrack);

        m_combatMusicManager.UpdateConditionalizedState(combatConditionalizedStates);
        m_combatMusicManager.Update(isCombatTrackActive, combatTrack);
    }
    //
    // Private methods
    //
    private void  HandleMusicEventCallback(object cookie, AkCallbackType type, object info) {
        // Example: a beat callback carries the AK_MusicSyncBeat bit, which is in the mask, so it
        // passes; a type outside the four sync flags gives 0 and returns here.
        if ((((int)type & m_musicEventCallbackTypes) == 0)) {
            return;
        }

        // Stays null for beat, bar and grid callbacks; only user cues pass callback info on to the
        // managers.
        AkCallbackManager.AkMusicSyncCallbackInfo cueCallbackInfo = null;
        if ((type == AkCallbackType.AK_MusicSyncUserCue))
        {
            cueCallbackInfo = (AkCallbackManager.AkMusicSyncCallbackInfo)info;
            
            if ((cueCallbackInfo == null))
            {
                // A user cue without info reaches neither manager.
                Game.UIDebug.LogOnScreenWarning("WWise made a user cue callback without any callback info", Game.UIDebug.Department.Programming, 10);
                return ;
            }
        }

        m_ambientMusicManager.HandleMusicEventCallback(type, cueCallbackInfo);
        m_combatMusicManager.HandleMusicEventCallback(type, cueCallbackInfo);
    }
} // DynamicMusicManager
