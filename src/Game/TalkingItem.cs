using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An item that speaks: while a party member has the item (ItemData) equipped, the action bar
	/// offers to talk to it, which starts the item's conversation. Scripts read the stage and
	/// progress of the item's soulbind through it. Talking items register with the
	/// TalkingItemManager while enabled.
	/// </summary>
	public class TalkingItem : OnyxBehavior
	{
		[Tooltip("The item that talks.")]
		public EquippableGameDataReference ItemData = new EquippableGameDataReference();

		[Tooltip("The conversation started when the party talks to the item.")]
		public ConversationReference Conversation = new ConversationReference();

		/// <summary>
		/// The copy of the item that an active party member has equipped, or null.
		/// </summary>
		public Equippable Item
		{
			get
			{
				if (PartyManager.Instance == null)
				{
					return null;
				}
				List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
				for (int i = 0; i < members.Count; i++)
				{
					Equippable item = members[i] != null ? FindEquippedItem(members[i].gameObject) : null;
					if (item != null)
					{
						return item;
					}
				}
				return null;
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			TalkingItemManager.RegisterTalkingItem(this);
		}

		protected override void OnyxDisable()
		{
			TalkingItemManager.UnregisterTalkingItem(this);
			base.OnyxDisable();
		}

		/// <summary>
		/// The character's equipped copy of the item, or null when the character does not wear it.
		/// </summary>
		public Equippable FindEquippedItem(GameObject character)
		{
			Equipment equipment = ComponentUtils.GetComponent<Equipment>(character);
			if (equipment == null || ItemData.Data == null)
			{
				return null;
			}
			foreach (Item item in equipment)
			{
				Equippable equippable = item as Equippable;
				if (equippable != null && equippable.ItemData != null && equippable.ItemData.ID == ItemData.Data.ID)
				{
					return equippable;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts the item's conversation, spoken through the character who wears it.
		/// </summary>
		public void StartConversation(GameObject wearer)
		{
			if (Conversation.IsEmpty())
			{
				return;
			}
			ConversationManager.Instance.StartConversation(Conversation.ID, wearer, false);
		}

		/// <summary>
		/// The number of soulbind unlocks the item has reached; 0 when it is not equipped or has no soulbind.
		/// </summary>
		public int GetSoulbindStage()
		{
			Equippable item = Item;
			if (item == null || item.Soulbind == null)
			{
				return 0;
			}
			return item.Soulbind.Stage;
		}

		/// <summary>
		/// The progress made toward the item's next soulbind unlock, counted for the given unlock type only.
		/// </summary>
		public int GetSoulbindProgress(SoulbindUnlockType type)
		{
			Equippable item = Item;
			if (item == null || item.Soulbind == null)
			{
				return 0;
			}
			return item.Soulbind.GetStageProgress(type);
		}
	}
}
