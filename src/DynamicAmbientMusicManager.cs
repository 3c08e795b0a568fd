using UnityEngine;
using Onyx;
using Game.GameData;

/// <summary>
/// Plays the area's ambient music track and its states: an active track is started through the
/// global music manager, and a new state (from the area's conditionalized states) is set on the
/// track's state group. State changes wait for the next bar (or user cue) of the playing music so
/// they fall on the beat; while the music sends no sync callbacks they apply at once.
/// </summary>
public class DynamicAmbientMusicManager
{
    private GameObject m_musicAudioEmitter;
    private DynamicAmbientMusicGameData m_currentTrack;
    private AmbientMusicState m_currentState = new AmbientMusicState(AmbientMusicStateType.None, null);
    private AmbientMusicState m_pendingState;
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
        m_currentState = new AmbientMusicState(AmbientMusicStateType.None, null);
        m_pendingState = null;
        m_isActive = false;
        m_musicSyncing = false;
    }

    /// <summary>
    /// The state the area asks for now; null asks for the plain exploration music.
    /// </summary>
    public void UpdateConditionalizedStates(DynamicAmbientMusicStateItem conditionalizedState)
    {
        AmbientMusicState wanted = conditionalizedState != null && !string.IsNullOrEmpty(conditionalizedState.StateID)
            ? new AmbientMusicState(AmbientMusicStateType.Exploration, conditionalizedState.StateID)
            : new AmbientMusicState(AmbientMusicStateType.Exploration, null);

        if (!wanted.Equals(m_currentState) && !wanted.Equals(m_pendingState))
        {
            m_pendingState = wanted;
        }
        // Without music sync callbacks there is no bar to wait for.
        if (!m_musicSyncing && m_isActive && m_pendingState != null)
        {
            ApplyPendingState();
        }
    }

    public void Update(bool isTrackActive, DynamicAmbientMusicGameData track)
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
            // A new track starts with its state already set.
            if (m_pendingState != null)
            {
                ApplyPendingState();
            }
        }
    }

    public void HandleMusicEventCallback(AkCallbackType type, AkCallbackManager.AkMusicSyncCallbackInfo cueCallbackInfo)
    {
        m_musicSyncing = true;
        if (!m_isActive || m_pendingState == null)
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
        m_currentState = m_pendingState;
        m_pendingState = null;
        if (m_currentTrack != null)
        {
            string state = m_currentState.IsCustom ? m_currentState.ID : m_currentState.Category.ToString();
            SingletonBehavior<GlobalAudioManager>.Instance.SetState(m_currentTrack.DebugName, state);
        }
    }
}
