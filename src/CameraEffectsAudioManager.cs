using UnityEngine;
using Onyx;

/// <summary>
/// Plays the sounds of the fullscreen camera effects: soul vision starting and ending. The sound
/// of the vision loops from its start until its end.
/// </summary>
public class CameraEffectsAudioManager : SingletonBehavior<CameraEffectsAudioManager>
{
    public string SoulVisionBeginAudioEvent = string.Empty;
    public string SoulVisionLoopAudioEvent = string.Empty;
    public string SoulVisionEndAudioEvent = string.Empty;

    public void PlaySoulVisionBegin()
    {
        GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
        if (audio == null)
        {
            return;
        }
        audio.PlayEvent(SoulVisionBeginAudioEvent, gameObject);
        audio.PlayEvent(SoulVisionLoopAudioEvent, gameObject);
    }

    public void PlaySoulVisionEnd()
    {
        GlobalAudioManager audio = SingletonBehavior<GlobalAudioManager>.Instance;
        if (audio == null)
        {
            return;
        }
        audio.StopEvent(SoulVisionLoopAudioEvent, gameObject);
        audio.PlayEvent(SoulVisionEndAudioEvent, gameObject);
    }
}
