using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The character is in a conversation: it stands, turns to the one it talks to when asked,
	/// and finishes when the conversation is over.
	/// </summary>
	public class DialogueState : AIState
	{
		private DialogueParams m_dialogueParams;
		private AIController m_aiController;

		public override void Reset()
		{
			base.Reset();
			m_dialogueParams = null;
			m_aiController = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_dialogueParams = ParentBehavior.AIParams as DialogueParams;
			m_aiController = Owner.GetComponent<AIController>();
			Mover mover = Owner.GetComponent<Mover>();
			if ( mover != null )
				mover.Stop();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished )
				return;
			if ( m_dialogueParams == null || m_dialogueParams.Conversation == null || m_dialogueParams.Conversation.CurrentNode == null )
			{
				m_isStateFinished = true;
				return;
			}
			if ( m_dialogueParams.FaceUser && m_dialogueParams.Target != null && m_aiController != null )
				m_aiController.FaceTarget( m_dialogueParams.Target );
		}
	}
}
