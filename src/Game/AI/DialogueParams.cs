
/*
 * Dialogue parameters: the GameObject being talked to, the FlowChartPlayer running the
 * conversation, whether to face the user and an animation index, all cleared by Reset.
 */
namespace Game.AI
{
    public class DialogueParams : Onyx.AIParams
    {
        public UnityEngine.GameObject Target;
        public FlowChartPlayer Conversation;
        public bool FaceUser;
        public int DesiredAnimation;

        public DialogueParams()
        {
            Target = null;
            Conversation = null;
            FaceUser = false;
            DesiredAnimation = 0;
        }

        public override void Reset()
        {
            base.Reset();

            Target = null;
            Conversation = null;
            FaceUser = false;
            DesiredAnimation = 0;
        }

        public override UnityEngine.GameObject GetTargetObject()
        {
            return Target;
        }

        /// <summary>
        /// The target set here is the same field that GetTargetObject returns and GetDebugText
        /// names.
        /// </summary>
        public override void SetTargetObject( UnityEngine.GameObject target )
        {
            Target = target;
        }

        /// <summary>
        /// Puts the target name, or None, on its own line ahead of the base class text.
        /// </summary>
        public override string GetDebugText()
        {
            return "Target - " + (Target != null ? Target.name : "None") + "\n" + base.GetDebugText();
        }
    }
}
