/*
 * Holds the settings for one pathing request: a fixed point or a followed GameObject, how close
 * counts as arrival, walk or run speed with an optional override, door handling and a
 * line-of-sight check. PathingController keeps this instance, reads it on every update, and its
 * Init can overwrite Destination with a point snapped to the nav mesh.
 */
using UnityEngine;

namespace Game.AI
{
    public class PathingParams
    {
        public Vector3 
            Destination;
        public GameObject 
            Target;
        public bool 
            IsTargetWaypoint;
        public float 
            ArrivalDistance;
        public Game.GameData.MovementType 
            MovementType;
        public bool
            RecloseBlockingDoors;
        public bool
            RequiresLOS;
        public bool
            OverrideSpeed;
        public float
            OverrideSpeedValue;
        public bool
            OpensBlockingDoors = true;

        public PathingParams()
        {
            Reset();
        }

        /// <summary>
        /// Returns every field to its default so the instance can be reused. OpensBlockingDoors is
        /// set back to true, which matches its initializer.
        /// </summary>
        public void Reset()
        {
            Destination = Vector3.zero;
            Target = null;
            IsTargetWaypoint = false;
            ArrivalDistance = 0.0f;
            MovementType = Game.GameData.MovementType.None;
            OpensBlockingDoors = true;
            RecloseBlockingDoors = false;
            RequiresLOS = false;
            OverrideSpeed = false;
            OverrideSpeedValue = 0.0f;
        }
    }
}
