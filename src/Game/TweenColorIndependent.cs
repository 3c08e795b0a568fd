/*
 * Interpolates between two colors and stores the result in its own color property instead of
 * applying it to any renderer, also recording the last factor in sample. Begin starts from the
 * current color, and a zero or negative duration jumps straight to the target and disables the
 * tween.
 */
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tween the object's color.
    /// </summary>
    public class TweenColorIndependent : UITweener
    {
        public Color from = Color.white;
        public Color to = Color.white;
        public float sample;
        
        public Color color { get; set; }

        protected override void OnUpdate(float factor, bool isFinished) 
        { 
            color = Color.Lerp(from, to, factor);
            sample = factor;
        }

        /// <summary>
        /// Start the tweening operation.
        /// </summary>

        static public TweenColorIndependent Begin(GameObject go, float duration, Color color)
        {
            TweenColorIndependent comp = UITweener.Begin<TweenColorIndependent>(go, duration);
            comp.from = comp.color;
            comp.to = color;

            if (duration <= 0f)
            {
                comp.Sample(1f, true);
                comp.enabled = false;
            }
            return comp;
        }
    }
}
