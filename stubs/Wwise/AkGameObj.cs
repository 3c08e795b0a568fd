// Stand-in for the Wwise audio middleware: AkGameObj, the component that makes its object a sound
// emitter of the sound engine. It registers the object while it lives and keeps the switches and
// game parameters set on it.

using System.Collections.Generic;
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
	internal readonly Dictionary<string, float> m_rtpcs = new Dictionary<string, float>();

	void Awake()
	{
		AkSoundEngine.RegisterGameObj(gameObject, gameObject.name);
	}

	void OnDestroy()
	{
		AkSoundEngine.UnregisterGameObj(gameObject);
	}

	public bool TryGetRTPCValue(string rtpcName, out float value)
	{
		return m_rtpcs.TryGetValue(rtpcName, out value);
	}
}
