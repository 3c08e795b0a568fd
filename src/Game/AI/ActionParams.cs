/*
 * Parameters for an AI behavior driven by a pooled Action, exposing that action's target position,
 * target object and arrival distance through the generic AIParams interface. Every override checks
 * CurrentAction first and falls back to a zero vector, null or the base radius when none is set.
 * FreeActions is the step that hands the action back to AIBehaviorManager; Reset only drops the
 * references.
 */
namespace Game.AI
{
    public class ActionParams : Onyx.AIParams
    {
        public Action CurrentAction = null;
        public AttackBase CurrentAttack = null;
        public bool IsMiss = false;

        public ActionParams()
        {
        }

        public override void Reset()
        {
            base.Reset();
            CurrentAction = null;
            CurrentAttack = null;
            IsMiss = false;
        }

        /// <summary>
        /// Returns the action to AIBehaviorManager and then clears the field, so a second call
        /// finds null and frees nothing twice.
        /// </summary>
        public void FreeActions()
        {
            if( CurrentAction != null )
            {
                AIBehaviorManager.FreeAction( CurrentAction );
            }
            CurrentAction = null;
        }

        public override UnityEngine.Vector3 GetPosition()
        {
            if( CurrentAction != null )
            {
                return CurrentAction.GetTargetPosition();
            }
            else
            {
                return UnityEngine.Vector3.zero;
            }
        }

        /// <summary>
        /// With no current action the new position is dropped, not stored.
        /// </summary>
        public override void SetPosition( UnityEngine.Vector3 position )
        {
            if( CurrentAction != null )
            {
                CurrentAction.SetTargetPosition( position );
            }
        }

        public override UnityEngine.GameObject GetTargetObject()
        {
            if( CurrentAction != null )
            {
                return CurrentAction.GetTarget();
            }
            return null;
        }

        public override float GetRadius()
        {
            if( CurrentAction != null )
            {
                return CurrentAction.GetArrivalDistance();
            }
            else
            {
                return base.GetRadius();
            }
        }

        public override string GetDebugText()
        {
            return "Action - " + (CurrentAction != null ? CurrentAction.GetDebugText() : "None");
        }
    }
}
