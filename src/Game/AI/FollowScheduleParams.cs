/*
 * Schedule-following parameters that remember a waypoint reached mid-patrol, cleared to null on
 * construction and Reset.
 */
namespace Game.AI
{
    public class FollowScheduleParams : Onyx.AIParams
    {
        public Waypoint MidPatrolWaypoint = null;

        public FollowScheduleParams()
        {
            MidPatrolWaypoint = null;
        }

        public override void Reset()
        {
            MidPatrolWaypoint = null;
            base.Reset();
        }
    }
}
