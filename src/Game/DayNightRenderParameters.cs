/*
 * Stores a light colour and an intensity for each day phase as public fields on a component. Dusk
 * and dawn share the same default colour, and every intensity defaults to 1.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Defines some render properties that are contingent on day phase.
    /// </summary>
    public class DayNightRenderParameters : MonoBehaviour
    {
        public Color lightColorDay = new Color(1f, 0.9372549f, 0.8f);
        public Color lightColorDusk = new Color(1f, 0.87058824f, 0.77254903f);
        public Color lightColorNight = new Color(0.29803923f, 0.5137255f, 0.6901961f);
        public Color lightColorDawn = new Color(1f, 0.87058824f, 0.77254903f);

        public float lightIntensityDay = 1f;
        public float lightIntensityDusk = 1f;
        public float lightIntensityNight = 1f;
        public float lightIntensityDawn = 1f;
    }
}
