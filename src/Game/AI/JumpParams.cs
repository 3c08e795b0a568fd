/*
 * Jump parameters: start and end positions, an animation variation index and an IsComplete flag,
 * all zeroed or false after construction and Reset.
 */
using UnityEngine;

namespace Game.AI
{
    public class JumpParams : Onyx.AIParams
    {
        public Vector3 StartPosition;
        public Vector3 EndPosition;
        public int AnimationVariation;

        /// <summary>
        /// Only ever set false here; Reset puts it back to false for the next jump.
        /// </summary>
        public bool IsComplete;

        public JumpParams()
        {
            StartPosition = Vector3.zero;
            EndPosition = Vector3.zero;
            AnimationVariation = 0;
            IsComplete = false;
        }

        public override void Reset()
        {
            base.Reset();
            StartPosition = Vector3.zero;
            EndPosition = Vector3.zero;
            AnimationVariation = 0;
            IsComplete = false;
        }

        public override string GetDebugText()
        {
            return "Start - " + StartPosition.ToString() + "\nEnd - " + EndPosition.ToString() + "\nAnimation - " + AnimationVariation.ToString();
        }
    }
}
