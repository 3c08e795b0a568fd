/*
 * Flee parameters built on a position and radius: a destination that is either a Faction guard or
 * a Waypoint, the enemy fled from and its last seen position, three switches for when to request
 * help, and a TimerParams that paces intermittent requests. Both GetTargetObject and GetDebugText
 * prefer the guard over the waypoint.
 */
using UnityEngine;

namespace Game.AI
{
    public class FleeParams : Onyx.AIPositionRadiusParams
    {
        public Waypoint Waypoint;
        public Faction Guard;
        public GameObject Enemy;
        public Vector3 LastSeenEnemyPosition;
        public bool PerformRequestHelpImmediately;
        public bool PerformRequestHelpIntermittently;
        public bool PerformRequestHelpOnArrival;
        /// <summary>
        /// Null after construction and Reset; it must be assigned before the three request-help
        /// timer methods run, since each calls straight into it.
        /// </summary>
        public TimerParams RequestHelpTimer;

        public FleeParams()
        {
            Waypoint = null;
            Guard = null;
            Enemy = null;
            LastSeenEnemyPosition = Vector3.zero;
            PerformRequestHelpImmediately = false;
            PerformRequestHelpIntermittently = false;
            PerformRequestHelpOnArrival = false;
            RequestHelpTimer = null;
        }

        public override void Reset()
        {
            Waypoint = null;
            Guard = null;
            Enemy = null;
            LastSeenEnemyPosition = Vector3.zero;
            PerformRequestHelpImmediately = false;
            PerformRequestHelpIntermittently = false;
            PerformRequestHelpOnArrival = false;
            RequestHelpTimer = null;
        }

        /// <summary>
        /// When both are set the guard's object wins; with neither, the result is null.
        /// </summary>
        public override GameObject GetTargetObject()
        {
            if (Guard != null)
            {
                return Guard.gameObject;
            }
            else if (Waypoint != null)
            {
                return Waypoint.gameObject;
            }
            return null;
        }

        public void UpdateRequestHelpTimer()
        {
            RequestHelpTimer.UpdateTimer();
        }

        public void ResetRequestHelpTimer()
        {
            RequestHelpTimer.ResetTimer();
        }

        /// <summary>
        /// True once the timer's accumulated time reaches its duration, or by whatever rule an
        /// assigned TimerParams subclass overrides.
        /// </summary>
        public bool IsTimeToRequestHelp()
        {
            return RequestHelpTimer.IsTime();
        }

        public override string GetDebugText()
        {
            if( Guard != null )
            {
                return base.GetDebugText() + "\nGuard - " + Guard.name;
            }
            else if( Waypoint != null )
            {
                return base.GetDebugText() + "\nWaypoint - " + Waypoint.name;
            }
            else
            {
                return base.GetDebugText();
            }
        }
    }
}
