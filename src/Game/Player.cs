using System;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The component on the player's own character. It holds the party's shared inventory and the
	/// state of the player's input that other systems read: formation rotation while moving the
	/// party, drag selection, ability targeting and where the party starts on the next map.
	/// </summary>
	public class Player : OnyxBehavior
	{
		/// <summary>
		/// How many times in a row the same party member has to be selected before the selected
		/// chatter switches to its humorous lines.
		/// </summary>
		public int SelectedHumorClickCount = 5;

		/// <summary>
		/// Seconds between two selections for them to count as in a row.
		/// </summary>
		public float SelectedHumorClickInterval = 1.5f;

		[NonSerialized]
		private PlayerInventory m_inventory;

		[NonSerialized]
		private CharacterStats m_stats;

		[NonSerialized]
		private PartyMember m_castingPartyMember;

		[NonSerialized]
		private GenericAbility m_castingAbility;

		[NonSerialized]
		private PartyMember m_lastSelectedPartyMember;

		[NonSerialized]
		private int m_selectedCount;

		[NonSerialized]
		private float m_lastSelectedTime;

		/// <summary>
		/// Identifies the play-through; set when the character is first made and kept in its saves.
		/// </summary>
		public Guid SessionID = Guid.Empty;

		/// <summary>
		/// Set each frame by a selected character that can sneak attack the character under the cursor.
		/// </summary>
		[NonSerialized]
		public bool WantsAttackAdvantageCursor;

		/// <summary>
		/// True while the player holds the move order to turn the formation around its destination.
		/// </summary>
		[NonSerialized]
		public bool RotatingFormation;

		/// <summary>
		/// True once a rotation has been worked out for the current move order, which the rest of
		/// the party then shares.
		/// </summary>
		[NonSerialized]
		public bool FormationRotated;

		[NonSerialized]
		public Quaternion FormationRotation = Quaternion.identity;

		/// <summary>
		/// True while the player drags a selection box.
		/// </summary>
		[NonSerialized]
		public bool IsDragSelecting;

		/// <summary>
		/// The kind of start point the party uses on the next map it enters.
		/// </summary>
		[NonSerialized]
		public StartPoint.PointLocation StartPointLocation = StartPoint.PointLocation.ReferenceByName;

		/// <summary>
		/// The object that asked for the start point (a random encounter spawner, ...), or null.
		/// </summary>
		[NonSerialized]
		public MonoBehaviour StartPointLink;

		public PlayerInventory Inventory
		{
			get
			{
				if (m_inventory == null)
				{
					m_inventory = GetComponent<PlayerInventory>();
				}
				return m_inventory;
			}
		}

		public CharacterStats Stats
		{
			get
			{
				if (m_stats == null)
				{
					m_stats = GetComponent<CharacterStats>();
				}
				return m_stats;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			GameState.PlayerCharacter = this;
			if (SessionID == Guid.Empty)
			{
				SessionID = Guid.NewGuid();
			}
		}

		protected override void OnyxDestroy()
		{
			if (GameState.PlayerCharacter == this)
			{
				GameState.PlayerCharacter = null;
			}
			base.OnyxDestroy();
		}

		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			// The hint is set again by the characters every frame it applies.
			WantsAttackAdvantageCursor = false;
			if (!RotatingFormation)
			{
				FormationRotated = false;
			}
		}

		/// <summary>
		/// Whether the party can pay the amount from its money.
		/// </summary>
		public bool CanAfford(int cost)
		{
			return Inventory != null && Inventory.Money >= cost;
		}

		/// <summary>
		/// The selected party member goes to use the clicked object: a usable is used, an NPC is talked to.
		/// </summary>
		public void ObjectClicked(Usable clicked)
		{
			if (clicked == null || !clicked.IsUsable)
			{
				return;
			}

			PartyMember user = PartyManager.Instance != null ? PartyManager.Instance.GetHighestPrioritySelectedPartyMember() : null;
			GameObject userObject = user != null ? user.gameObject : gameObject;
			if (!clicked.PrerequisiteAction(userObject))
			{
				clicked.Use(userObject);
			}
		}

		/// <summary>
		/// The player starts choosing a new target for what the party member is doing.
		/// </summary>
		public void StartRetargetingInput(PartyMember partyMember)
		{
			m_castingPartyMember = partyMember;
			m_castingAbility = null;
		}

		/// <summary>
		/// True while the player is choosing a target for this party member's ability.
		/// </summary>
		public bool IsCasting(PartyMember partyMember, GenericAbility ability)
		{
			return ability != null && m_castingAbility == ability && m_castingPartyMember == partyMember;
		}

		public bool ShouldPlaySelectedHumor()
		{
			return m_selectedCount >= SelectedHumorClickCount;
		}

		/// <summary>
		/// Sets which start point the party uses on the next map it enters.
		/// </summary>
		public void SetStartPoint(StartPoint.PointLocation location, MonoBehaviour link)
		{
			StartPointLocation = location;
			StartPointLink = link;
		}
	}
}
