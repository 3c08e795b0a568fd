using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A scripted interaction: a conversation, told as a story, in which the party members near
	/// the interaction (within Range) who are not busy elsewhere can take part. One interaction is
	/// active at a time, from its start until its conversation ends.
	/// </summary>
	public class ScriptedInteraction : OnyxBehavior
	{
		public static ScriptedInteraction ActiveInteraction { get; private set; }

		public ConversationReference Conversation = new ConversationReference();

		[Tooltip("Party members within this distance can take part.")]
		public float Range = 10f;

		private FlowChartPlayer m_conversation;

		/// <summary>
		/// Starts the interaction for the user; false when another is running or it has no conversation.
		/// </summary>
		public bool StartInteraction(GameObject user)
		{
			if (ActiveInteraction != null || Conversation.IsEmpty())
			{
				return false;
			}
			ActiveInteraction = this;
			GameState.LastPersonToUseScriptedInteraction = user;
			m_conversation = ConversationManager.Instance.StartConversation(Conversation.ID, gameObject, false);
			if (m_conversation == null)
			{
				EndInteraction();
				return false;
			}
			return true;
		}

		public void EndInteraction()
		{
			m_conversation = null;
			if (ActiveInteraction == this)
			{
				ActiveInteraction = null;
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (ActiveInteraction == this && m_conversation != null && !ConversationManager.Instance.IsConversationActive(m_conversation))
			{
				EndInteraction();
			}
		}

		protected override void OnyxDestroy()
		{
			EndInteraction();
			base.OnyxDestroy();
		}

		public bool IsPartyMemberInRange(PartyMember partyMember)
		{
			if (partyMember == null)
			{
				return false;
			}
			Vector3 offset = partyMember.transform.position - transform.position;
			offset.y = 0f;
			return offset.magnitude <= Range;
		}

		/// <summary>
		/// The party member can take part: it is not busy and, when an interaction is given, in its range.
		/// </summary>
		public static bool IsPartyMemberAvailable(ScriptedInteraction interaction, PartyMember partyMember)
		{
			if (partyMember == null || partyMember.IsBusyInScriptedInteraction)
			{
				return false;
			}
			return interaction == null || interaction.IsPartyMemberInRange(partyMember);
		}

		/// <summary>
		/// The active party members who can take part.
		/// </summary>
		public List<PartyMember> GetAvailableParty()
		{
			List<PartyMember> available = new List<PartyMember>();
			if (PartyManager.Instance == null)
			{
				return available;
			}
			List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
			for (int i = 0; i < members.Count; i++)
			{
				if (IsPartyMemberAvailable(this, members[i]))
				{
					available.Add(members[i]);
				}
			}
			return available;
		}
	}
}
