/*
 * Position-and-radius parameters for fleeing combat, adding a pooled teleport Action, a minimum
 * and maximum distance and a flag to skip movement.
 */
namespace Game.AI
{
    public class FleeCombatParams : Onyx.AIPositionRadiusParams
    {
        public Action TeleportAction;
        public float MinDistance;
        public float MaxDistance;
        public bool SkipMovement;

        public FleeCombatParams()
        {
            TeleportAction = null;
            MinDistance = 0.0f;
            MaxDistance = 0.0f;
            SkipMovement = false;
        }

        public override void Reset()
        {
            TeleportAction = null;
            MinDistance = 0.0f;
            MaxDistance = 0.0f;
            SkipMovement = false;
            base.Reset();
        }

        /// <summary>
        /// Hands the teleport action back to AIBehaviorManager before dropping it; Reset clears the
        /// field without freeing it.
        /// </summary>
        public void FreeActions()
        {
            if( TeleportAction != null )
            {
                AIBehaviorManager.FreeAction( TeleportAction );
            }
            TeleportAction = null;
        }
    }
}
