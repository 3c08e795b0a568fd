// Stand-in for the Wwise audio middleware: AkInitializer, the object of the first scene that starts
// the sound engine; once a frame it delivers the queued event callbacks.

using UnityEngine;

public class AkInitializer : MonoBehaviour
{
	void LateUpdate()
	{
		AkCallbackManager.PostCallbacks();
		AkSoundEngine.RenderAudio();
	}
}
