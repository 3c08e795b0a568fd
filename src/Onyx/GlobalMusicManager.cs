/*
 * Drives global music through Wwise: PostGlobalMusicEvent posts the configured global music event
 * on a game object with a callback mask, and PlayMusic sets the configured state group through
 * GlobalAudioManager.
 */
using UnityEngine;
using Game.GameData;

namespace Onyx
{
public class GlobalMusicManager : Onyx.SingletonBehavior<GlobalMusicManager>
{
    public AudioManagerSettingsGameDataReference settingsData = new AudioManagerSettingsGameDataReference();

    public void  PostGlobalMusicEvent(GameObject sourceObject, uint callbackTypes, AkCallbackManager.EventCallback callback) {
        AkSoundEngine.PostEvent(settingsData.GlobalMusicEvent, sourceObject, callbackTypes, callback, null);
    }
    //
    // Public methods
    //
    public void  PlayNone() {
        PlayMusic("None");
    }
    public void  PlayMusic(string switchState) {
        Onyx.SingletonBehavior<GlobalAudioManager>.Instance.SetState(settingsData.GlobalMusicStateGroup, switchState);
    }

} // GlobalMusicManager
} // Onyx
