using UnityEngine;
using Onyx;
using Game.GameData;

/// <summary>
/// Plays the combat music track and its state: an active track is started through the global
/// music manager when combat begins, and the area's conditionalized combat state is set on the
/// track's state group at the next bar (or user cue) of the music, or at once while the music
/// sends no sync callbacks.
/// </summary>
public class DynamicCombatMusicManager
{
    private GameObject m_musicAudioEmitter;
    private DynamicCombatMusicGameData m_currentTrack;
    private string m_currentStateID;
    private string m_pendingStateID;
    private bool m_hasPendingState;
    private bool m_isActive;
    private bool m_musicSyncing;

    public void InitializeDefaultValues(GameObject musicAudioEmitter)
    {
        m_musicAudioEmitter = musicAudioEmitter;
        Reset();
    }

    public void Reset()
    {
        m_currentTrack = null;
        m_currentStateID = null;
        m_pendingStateID = null;
        m_hasPendingState = false;
        m_isActive = false;
        m_musicSyncing = false;
    }

    public void UpdateConditionalizedState(DynamicCombatMusicStateItem conditionalizedState)
    {
        string wanted = conditionalizedState != null ? conditionalizedState.StateID : null;
        if (!StringUtility.EqualOrdinal(wanted, m_currentStateID, true))
        {
            m_pendingStateID = wanted;
            m_hasPendingState = true;
        }
        // Without music sync callbacks there is no bar to wait for.
        if (!m_musicSyncing && m_isActive && m_hasPendingState)
        {
            ApplyPendingState();
        }
    }

    public void Update(bool isTrackActive, DynamicCombatMusicGameData track)
    {
        if (!isTrackActive || DataObject.IsNullOrEmpty(track))
        {
            m_isActive = false;
            return;
        }

        if (!m_isActive || track != m_currentTrack)
        {
            m_currentTrack = track;
            m_isActive = true;
            SingletonBehavior<GlobalMusicManager>.Instance.PlayMusic(track.DebugName);
            if (m_hasPendingState)
            {
                ApplyPendingState();
            }
        }
    }

    public void HandleMusicEventCallback(AkCallbackType type, AkCallbackManager.AkMusicSyncCallbackInfo cueCallbackInfo)
    {
        m_musicSyncing = true;
        if (!m_isActive || !m_hasPendingState)
        {
            return;
        }
        if (type == AkCallbackType.AK_MusicSyncBar || type == AkCallbackType.AK_MusicSyncUserCue)
        {
            ApplyPendingState();
        }
    }

    private void ApplyPendingState()
    {
        m_currentStateID = m_pendingStateID;
        m_hasPendingState = false;
        if (m_currentTrack != null && !string.IsNullOrEmpty(m_currentStateID))
        {
            SingletonBehavior<GlobalAudioManager>.Instance.SetState(m_currentTrack.DebugName, m_currentStateID);
        }
    }
}
