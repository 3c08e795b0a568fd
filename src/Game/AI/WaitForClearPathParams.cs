/*
 * Parameters for waiting until a path clears: the blocking Mover and its distance, a blocking
 * Door, a list of obstacle Movers, two wait-to-check durations and a cap on the total wait, plus
 * free debug text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
    public class WaitForClearPathParams : Onyx.AIParams
    {
        public Mover Blocker = null;
        public Door BlockingDoor = null;
        public float BlockerDistance = 0.0f;
        public float WaitToCheckDuration = 0.0f;
        public float WaitToCheckAngleDuration = 0.0f;
        /// <summary>
        /// Starts at float.MaxValue, so unless a caller lowers it the wait has no practical limit.
        /// </summary>
        public float MaxWaitDuration = float.MaxValue;
        public string DebugMessage = null;
        /// <summary>
        /// The list is created once and cleared, not replaced, on construction and Reset, so
        /// references to it stay the same object.
        /// </summary>
        public List<Mover> Obstacles = new List<Mover>();

        public WaitForClearPathParams()
        {
            Blocker = null;
            BlockingDoor = null;
            BlockerDistance = 0.0f;
            Obstacles.Clear();
            WaitToCheckDuration = 0.0f;
            WaitToCheckAngleDuration = 0.0f;
            MaxWaitDuration = float.MaxValue;
        }

        public override void Reset()
        {
            Blocker = null;
            BlockingDoor = null;
            BlockerDistance = 0.0f;
            Obstacles.Clear();
            WaitToCheckDuration = 0.0f;
            WaitToCheckAngleDuration = 0.0f;
            MaxWaitDuration = float.MaxValue;
        }

        /// <summary>
        /// Picks one detail line in order of blocker, then door, then obstacles, after the
        /// DebugMessage line.
        /// </summary>
        public override string GetDebugText()
        {
            string message = DebugMessage + "\n";
            if( Blocker != null )
            {
                message += "Blocker - " + Blocker.name + "\nBlocker Distance - " + BlockerDistance.ToString();
            }
            else if( BlockingDoor != null )
            {
                message += "Blocking Door - " + BlockingDoor.name;
            }
            else if( Obstacles != null )
            {
                message += "Obstacles - " + Obstacles;
            }
            else
            {
                message += base.GetDebugText();
            }
            return message;
        }
    }
}
