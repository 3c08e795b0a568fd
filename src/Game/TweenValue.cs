using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tweens value -- abstract in order to visualize it.
    /// </summary>
    public class TweenValue : UITweener
    {
        public float from;
        public float to = 1f;
        
        public float Value { get; private set; }

        protected override void OnUpdate(float factor, bool isFinished) { Value = Mathf.Lerp(from, to, factor); }

        /// <summary>
        /// Start the tweening operation.
        /// </summary>

        static public TweenValue Begin(GameObject go, float duration, float value)
        {
            TweenValue comp = UITweener.Begin<TweenValue>(go, duration);
            // A new tween starts from the current Value, so retargeting continues smoothly from
            // where the last one was.
            comp.from = comp.Value;
            comp.to = value;

            // Ensure it's in the correct initial position.
            if (duration <= 0f)
            {
                comp.Sample(1f, true);
                comp.enabled = false;
            }
            return comp;
        }
    }
}
