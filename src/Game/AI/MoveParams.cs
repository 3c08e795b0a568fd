/*
 * Generic move parameters: a destination from the position-and-radius base or an explicit
 * TargetObject, plus the movement type and flags for line of sight, a destination circle and a
 * script callback. The IMoveParams getters return these fields directly, and GetTargetObject and
 * SetTargetObject use TargetObject rather than any base storage.
 */
namespace Game.AI
{
    public class MoveParams : Onyx.AIPositionRadiusParams, IMoveParams
    {
        public UnityEngine.GameObject TargetObject;
        public GameData.MovementType MovementType;
        public bool ShowDestinationCircle;
        public bool RequiresLOS;
        public bool ScriptCallback;

        public MoveParams()
        {
            TargetObject = null;
            // Movement defaults to Run, both here and after Reset.
            MovementType = GameData.MovementType.Run;
            ShowDestinationCircle = false;
            RequiresLOS = false;
            ScriptCallback = false;
        }

        public override void Reset()
        {
            base.Reset();
            TargetObject = null;
            MovementType = GameData.MovementType.Run;
            ShowDestinationCircle = false;
            RequiresLOS = false;
            ScriptCallback = false;
        }

        public override UnityEngine.GameObject GetTargetObject()
        {
            return TargetObject;
        }

        public override void SetTargetObject( UnityEngine.GameObject targetObject )
        {
            TargetObject = targetObject;
        }

        public GameData.MovementType GetMovementType()
        {
            return MovementType;
        }

        public bool GetRequiresLOS()
        {
            return RequiresLOS;
        }

        public bool GetShowDestinationCircle()
        {
            return ShowDestinationCircle;
        }

        public bool HasScriptCallback()
        {
            return ScriptCallback;
        }

        /// <summary>
        /// With a target object the text names it and the inherited Radius; otherwise it is the
        /// base text with the movement type appended.
        /// </summary>
        public override string GetDebugText()
        {
            if( TargetObject != null )
            {
                return "Position - " + TargetObject.name + "\nRadius - " + Radius.ToString();
            }
            else
            {
                string message = base.GetDebugText();
                message += "\nMove Type: " + MovementType.ToString();
                return message;
            }
        }
    }
}
