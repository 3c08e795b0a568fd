/*
 * Fades a set of named components on this camera in and out, and switches the camera off once a
 * fade-out has had LerpTime seconds of unscaled time to finish.
 */
using System.Collections;
using UnityEngine;

public class FullscreenCameraEffect : MonoBehaviour
{
	public float LerpTime = 1.5f;
	/// <summary>
	/// Type names looked up with GetComponent(string); each one found that is a MonoBehaviour gets
	/// its FadeIn or FadeOut method invoked by name.
	/// </summary>
	public string[] FadeComponents;

	private IEnumerator m_disableOnFadeRoutine;

	/// <summary>
	/// Starting faded out means the camera disables itself LerpTime after start.
	/// </summary>
	void Start()
	{
		FadeOut(false);
	}

	private IEnumerator DisableOnTimerComplete()
	{
		yield return null;
		float time = 0.0f;
		while(time < LerpTime)
		{
			time += Game.TimeController.UnscaledDeltaTime;
			yield return null;
		}
		GetComponent<Camera>().enabled = false;
		m_disableOnFadeRoutine = null;
	}

	public void FadeIn(bool playAudio)
	{
		// Cancels a pending disable so the camera stays on; FadeIn does not enable the camera
		// itself.
		if (m_disableOnFadeRoutine != null)
		{
			StopCoroutine(m_disableOnFadeRoutine);
		}
		foreach(string component in FadeComponents)
		{
			var obj = GetComponent(component);
			if (obj && (obj as MonoBehaviour) != null)
			{
				(obj as MonoBehaviour).Invoke("FadeIn", 0.0f);
			}
		}

		if(playAudio)
		{
			CameraEffectsAudioManager.Instance.PlaySoulVisionBegin();
		}
	}

	public void FadeOut(bool playAudio)
	{
		foreach(string component in FadeComponents)
		{
			var obj = GetComponent(component);
			if (obj && (obj as MonoBehaviour) != null)
			{
				(obj as MonoBehaviour).Invoke("FadeOut", 0.0f);
			}
		}

		// Restarting the timer makes a repeated FadeOut wait the full LerpTime again.
		if (m_disableOnFadeRoutine != null)
		{
			StopCoroutine(m_disableOnFadeRoutine);
		}
       	m_disableOnFadeRoutine = DisableOnTimerComplete();
		StartCoroutine(m_disableOnFadeRoutine);
		
		if(playAudio)
		{
			CameraEffectsAudioManager.Instance.PlaySoulVisionEnd();
		}
	}

    void OnDestroy()
    {
		ComponentUtils.NullOutObjectReferences(this);
    }
}
