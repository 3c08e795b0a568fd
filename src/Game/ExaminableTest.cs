/*
 * Starts the conversation in Conversation when the interact control is released while the mouse
 * ray hits any collider on this object or its children. It blocks new starts while that
 * conversation is still active in ConversationManager.
 */
using UnityEngine;
using Game;
using Onyx;

namespace Game
{
    public class ExaminableTest : MonoBehaviour
    {

        public ConversationReference Conversation = new ConversationReference();
        private FlowChartPlayer ActiveConversation;

        // Use this for initialization
        void Start()
        {
            ActiveConversation = null;
        }

        void Update()
        {
            if (ActiveConversation != null)
            {
                // While the started conversation is still running, input handling is skipped so it
                // cannot be started twice.
                if (ConversationManager.Instance.IsConversationActive(ActiveConversation))
                {
                    return;
                }

                ActiveConversation = null;
            }

            if (GameInput.GetControlUp(MappedControl.INTERACT, true))
            {
                Ray pickRay = Camera.main.ScreenPointToRay(GameInput.MousePosition);

                Collider[] attachedColliders = transform.GetComponentsInChildren<Collider>();

                if (attachedColliders == null)
                {
                    return;
                }


                foreach (Collider collider in attachedColliders)
                {
                    // The test uses each collider's axis-aligned bounds, not its exact shape; the
                    // first hit starts the conversation and ends the loop.
                    if (collider.bounds.IntersectRay(pickRay))
                    {
                        StartConversation();
                        break;
                    }
                }
            }
        }

        private void StartConversation()
        {
            if (!Conversation.IsEmpty())
            {
                ActiveConversation = ConversationManager.Instance.StartConversation(Conversation.ID, this.gameObject, false);
            }
        }
    }
}
