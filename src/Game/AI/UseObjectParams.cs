/*
 * Parameters for walking to and using a Usable object. The position accessors are redirected to a
 * stored interaction point, the usable's own radius is kept separately, and flags track whether
 * use is allowed and the prerequisite-action decision. A NodeID and DecisionTreeID record a
 * decision tree node, and InCombat is derived from whether a node is set.
 */
namespace Game.AI
{
    public class UseObjectParams : Onyx.AIGameObjectRadiusParams
    {
        public Usable Usable;
        public UnityEngine.Vector3 InteractionPoint;
        public float UsableRadius;
        /// <summary>
        /// -1 means no decision tree node; the constructor and Reset both restore it.
        /// </summary>
        public int NodeID;
        public System.Guid DecisionTreeID;
        public bool IsAllowedToUse;
        public bool RequiresPrerequisiteAction;
        public bool HasUserDecidedPrerequisiteAction;
        public bool ReturnedPrerequisiteActionDecision;
        /// <summary>
        /// A count of tries to get in range, zeroed on construction and Reset.
        /// </summary>
        public int AttemptsToGetInRange;

        public UseObjectParams()
        {
            Usable = null;
            InteractionPoint = UnityEngine.Vector3.zero;
            UsableRadius = 0.0f;
            NodeID = -1;
            DecisionTreeID = System.Guid.Empty;
            IsAllowedToUse = false;
            RequiresPrerequisiteAction = false;
            HasUserDecidedPrerequisiteAction = false;
            ReturnedPrerequisiteActionDecision = false;
            AttemptsToGetInRange = 0;
        }

        public override void Reset()
        {
            base.Reset();

            Usable = null;
            InteractionPoint = UnityEngine.Vector3.zero;
            UsableRadius = 0.0f;
            NodeID = -1;
            DecisionTreeID = System.Guid.Empty;
            IsAllowedToUse = false;
            RequiresPrerequisiteAction = false;
            HasUserDecidedPrerequisiteAction = false;
            ReturnedPrerequisiteActionDecision = false;
            AttemptsToGetInRange = 0;
        }

        public void SetUsable( Usable usable )
        {
            Usable = usable;
        }

        /// <summary>
        /// Writes InteractionPoint, the value GetPosition returns, rather than any base position.
        /// </summary>
        public override void SetPosition( UnityEngine.Vector3 interactionPoint )
        {
            InteractionPoint = interactionPoint;
        }

        public override UnityEngine.Vector3 GetPosition()
        {
            return InteractionPoint;
        }

        public void SetUsableRadius( float usableRadius )
        {
            UsableRadius = usableRadius;
        }

        /// <summary>
        /// True for any NodeID other than -1, e.g. 0 or 5.
        /// </summary>
        public override bool InCombat
        {
            get
            {
                return NodeID != -1;
            }
        }

        public override string GetDebugText()
        {
            return "Usable - " + GameUtilities.GetDebugNameAndType( Usable ) + "\n" + base.GetDebugText();
        }
    }
}
