/*
 * Movement parameters for going to investigate a spot and coming back. IsReturning is the one
 * switch: it makes GetPosition and GetMovementType answer with the original position and return
 * movement type instead of the investigate position and movement type. GetRadius reports Range as
 * the arrival radius, and the IMoveParams answers ask for no line of sight, no destination circle
 * and no script callback.
 */
namespace Game.AI
{
    public class InvestigateParams : Onyx.AIParams, IMoveParams
    {
        public UnityEngine.Vector3 InvestigatePosition;
        public float Range;
        /// <summary>
        /// Both movement types start as Walk and go back to Walk on Reset.
        /// </summary>
        public Game.GameData.MovementType InvestigateMovementType;
        public Game.GameData.MovementType ReturnMovementType;
        public UnityEngine.Vector3 OriginalPosition;
        public bool IsReturning;
        public bool IsHostile;

        public InvestigateParams()
        {
            OriginalPosition = UnityEngine.Vector3.zero;
            InvestigatePosition = UnityEngine.Vector3.zero;
            InvestigateMovementType = GameData.MovementType.Walk;
            ReturnMovementType = GameData.MovementType.Walk;
            Range = 0.0f;
            IsReturning = false;
            IsHostile = false;
        }

        public override void Reset()
        {
            base.Reset();

            OriginalPosition = UnityEngine.Vector3.zero;
            InvestigatePosition = UnityEngine.Vector3.zero;
            InvestigateMovementType = GameData.MovementType.Walk;
            ReturnMovementType = GameData.MovementType.Walk;
            Range = 0.0f;
            IsReturning = false;
        }

        /// <summary>
        /// E.g. with IsReturning false the agent heads for InvestigatePosition; set it true and the
        /// same call yields OriginalPosition.
        /// </summary>
        public override UnityEngine.Vector3 GetPosition()
        {
            if( IsReturning )
            {
                return OriginalPosition;
            }

            return InvestigatePosition;
        }

        public GameData.MovementType GetMovementType()
        {
            if (IsReturning)
            {
                return ReturnMovementType;
            }

            return InvestigateMovementType;
        }

        public bool GetRequiresLOS()
        {
            return false;
        }

        public bool GetShowDestinationCircle()
        {
            return false;
        }

        public bool HasScriptCallback()
        {
            return false;
        }

        public override float GetRadius()
        {
            return Range;
        }

        /// <summary>
        /// The investigate position is shown as a 2D vector through Onyx.Math.ToVector2.
        /// </summary>
        public override string GetDebugText()
        {
            return "Position - " + Onyx.Math.ToVector2(InvestigatePosition).ToString() + "\nIs Returning - " + IsReturning.ToString();
        }
    }
}
