using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Lets the party talk to an NPC and pickpocket it. It also counts how often the NPC perceived
	/// the party and caught it pickpocketing or stealing, which scripts test.
	/// </summary>
	public class NPCInteraction : Usable
	{
		public ConversationReference Conversation = new ConversationReference();

		[Tooltip("If the user is within this radius when the NPC is clicked, they can talk to it.")]
		public float InteractionRadius = 3.0f;

		[Tooltip("Added to the pickpocket difficulty of every item the NPC carries.")]
		public int PickpocketDifficulty = 0;

		[NonSerialized]
		private FlowChartPlayer m_activeConversation;

		public int PerceivedPartyTotalCount { get; private set; }

		public int PerceivedPartyFromStealthCount { get; private set; }

		public int CaughtPartyPickpocketingCount { get; private set; }

		public int CaughtPartyStealingCount { get; private set; }

		public override float UsableRadius
		{
			get { return InteractionRadius; }
		}

		public override float ArrivalRadius
		{
			get { return InteractionRadius; }
		}

		/// <summary>
		/// Starts the NPC's conversation with the user, unless one started here is still running.
		/// </summary>
		public override bool Use(GameObject user)
		{
			if (!base.Use(user))
			{
				return false;
			}
			if (m_activeConversation != null && ConversationManager.Instance.IsConversationActive(m_activeConversation))
			{
				return false;
			}
			if (Conversation.IsEmpty())
			{
				return false;
			}
			m_activeConversation = ConversationManager.Instance.StartConversation(Conversation.ID, gameObject, false);
			return m_activeConversation != null;
		}

		/// <summary>
		/// The highest sleight of hand among the party's active primary members.
		/// </summary>
		private static int GetPartySleightOfHand()
		{
			int best = 0;
			if (PartyManager.Instance == null)
			{
				return best;
			}
			List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
			for (int i = 0; i < members.Count; i++)
			{
				CharacterStats stats = members[i] != null ? members[i].GetComponent<CharacterStats>() : null;
				if (stats != null)
				{
					best = Mathf.Max(best, stats.CalculateSkill(SkillManager.SleightOfHandSkill));
				}
			}
			return best;
		}

		/// <summary>
		/// The sleight of hand needed to take the item at all.
		/// </summary>
		public int GetPickpocketAllowedRequirement(Item item)
		{
			return SkillManager.GetSleightOfHandItemModifier(item.ItemData.FilterType) + PickpocketDifficulty;
		}

		/// <summary>
		/// The sleight of hand needed to take the item without the NPC noticing.
		/// </summary>
		public int GetPickpocketDetectedRequirement(Item item)
		{
			return SkillManager.GetSleightOfHandDetectionModifier(item.ItemData.FilterType) + PickpocketDifficulty;
		}

		public bool IsPickpocketAllowed(Item item)
		{
			return GetPartySleightOfHand() >= GetPickpocketAllowedRequirement(item);
		}

		public bool IsPickpocketDetected(Item item)
		{
			return GetPartySleightOfHand() < GetPickpocketDetectedRequirement(item);
		}
	}
}
