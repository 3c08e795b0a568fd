/*
 * Tracks the active soul memory camera and switches its effect on and off through a GameState flag
 * and a FullscreenCameraEffect on the same object.
 */
using UnityEngine;

namespace Game
{
    public class SoulMemoryCamera : MonoBehaviour
    {
        static SoulMemoryCamera s_instance;

        void OnEnable()
        {
            // The most recently enabled instance wins, and its camera starts off until the effect
            // is enabled.
            s_instance = this;
            var camera = GetComponent<Camera>();
            camera.enabled = false;
        }

        void OnDisable()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        public static void SetEffectEnabled(bool effectEnabled)
        {
            // Returns early when the flag already matches, so repeated calls don't replay fades or
            // audio.
            if (GameState.IsSoulMemoryEnabled == effectEnabled) 
            {
                return;
            }

            // The flag changes even when no camera is registered.
            GameState.IsSoulMemoryEnabled = effectEnabled;
            
            if (s_instance == null)
            {
                Debug.LogWarning("Soul Memory Camera missing!");
                return;
            }

            if (effectEnabled)
            {
                var fullscreenEffect = s_instance.GetComponent<FullscreenCameraEffect>();
                if (fullscreenEffect)
                {
                    fullscreenEffect.FadeIn(true);
                }
                var camera = s_instance.GetComponent<Camera>();
                camera.enabled = true;
            }
			else
			{
                // Disabling leaves the camera on; FullscreenCameraEffect switches it off after its
                // fade time.
                var fullscreenEffect = s_instance.GetComponent<FullscreenCameraEffect>();
                if (fullscreenEffect)
                {
                    fullscreenEffect.FadeOut(true);
                }
			}
        }
    }
}
