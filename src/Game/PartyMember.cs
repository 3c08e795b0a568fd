using System;
using UnityEngine;
using Game.AI;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Marks a character as a member of the player's party and links it to its PartyMemberData.
	/// It gives quick access to the member's components and handles the member joining and
	/// leaving the active party.
	/// </summary>
	public class PartyMember : OnyxBehavior
	{
		[NonSerialized]
		private PartyMemberData m_partyMemberData;

		[NonSerialized]
		private bool m_destroying;
		private PaperdollCharacter m_paperdollCharacter;

		public PartyMemberData PartyMemberData
		{
			get { return m_partyMemberData; }
			set { m_partyMemberData = value; }
		}

		#region Components
		public AIController AIController
		{
			get { return GetComponent<AIController>(); }
		}

		public Health Health
		{
			get { return GetComponent<Health>(); }
		}

		public CharacterStats CharacterStats
		{
			get { return GetComponent<CharacterStats>(); }
		}

		public Inventory Inventory
		{
			get { return GetComponent<Inventory>(); }
		}

		public QuickbarInventory QuickbarInventory
		{
			get { return GetComponent<QuickbarInventory>(); }
		}

		public Equipment Equipment
		{
			get { return GetComponent<Equipment>(); }
		}

		/// <summary>
		/// The member's settings when it has party data; null otherwise.
		/// </summary>
		public AutoAttackSettings AutoAttackSettings
		{
			get { return m_partyMemberData != null ? m_partyMemberData.AutoAttackSettings : null; }
		}

		/// <summary>
		/// The copy of this character shown on the inventory screen, made the first time that
		/// screen asks for it and registered to follow this character's equipment and appearance.
		/// </summary>
		public PaperdollCharacter PaperdollCharacter
		{
			get
			{
				if (m_paperdollCharacter == null)
				{
					GameObject copy = new GameObject(name + "_Paperdoll");
					copy.SetActive(false);
					// The copy is built as a character of the same record, with the parts that its
					// regeneration copies onto: stats, equipment, appearance and animation.
					CharacterStatsMutable stats = copy.AddComponent<CharacterStatsMutable>();
					stats.CharacterStatsData = CharacterStats.CharacterStatsData;
					copy.AddComponent<Equipment>();
					copy.AddComponent<AnimationBoneMapper>();
					copy.AddComponent<AnimationController>();
					copy.AddComponent<NPCAppearance>();
					m_paperdollCharacter = copy.AddComponent<PaperdollCharacter>();
					m_paperdollCharacter.Register(gameObject);
				}
				return m_paperdollCharacter;
			}
		}
		#endregion

		#region State
		/// <summary>
		/// Set while a scripted interaction holds the character.
		/// </summary>
		public bool IsBusyInScriptedInteraction { get; set; }

		/// <summary>
		/// Only members with the Active status take orders; ActiveNotControllable ones follow the
		/// party on their own.
		/// </summary>
		public bool IsControllable
		{
			get { return m_partyMemberData != null && m_partyMemberData.MemberStatus == PartyMemberStatus.Active; }
		}

		public bool IsUnconsciousButNotDead
		{
			get
			{
				Health health = Health;
				return health != null && health.IsUnconsciousButNotDead;
			}
		}

		/// <summary>
		/// True while the character fights for another side (charmed or dominated).
		/// </summary>
		public bool IsFactionSwapped()
		{
			Faction faction = GetComponent<Faction>();
			return faction != null && faction.IsDominated;
		}

		public bool IsPrimaryPartyMember()
		{
			return m_partyMemberData != null && m_partyMemberData.MemberType == PartyMemberType.Primary;
		}

		public bool IsSecondaryPartyMember()
		{
			return m_partyMemberData != null && m_partyMemberData.IsSecondaryPartyMember();
		}

		/// <summary>
		/// A secondary member that belongs to a master member, and so takes the master's place in
		/// the formation.
		/// </summary>
		public bool IsSecondaryTemporaryPartyMember()
		{
			return IsSecondaryPartyMember() && m_partyMemberData.MasterReferenceGuid != Guid.Empty;
		}

		public bool IsDestroyingOrHasBeenDestroyed()
		{
			return m_destroying || this == null;
		}
		#endregion

		#region Party changes
		/// <summary>
		/// A companion joining for the first time catches up with the player's experience.
		/// </summary>
		public void HandleNewPartyMemberProgression(CompanionGameData companion)
		{
			CharacterStats stats = CharacterStats;
			if (stats == null || GameState.PlayerCharacter == null)
			{
				return;
			}
			CharacterStats playerStats = GameState.PlayerCharacter.GetComponent<CharacterStats>();
			if (playerStats != null && stats.Experience < playerStats.Experience)
			{
				stats.Experience = playerStats.Experience;
			}
		}

		public void HandleAddToActiveParty()
		{
			if (m_partyMemberData != null)
			{
				m_partyMemberData.AutoAttackSettings.InitializePartyMemberData(this);
			}
		}

		public void HandleRemoveFromActiveParty()
		{
			HideDestination();
			HidePreviewDestination();
		}

		/// <summary>
		/// Called before the member is stored away on the roster: its orders are dropped.
		/// </summary>
		public void PrepareAddToPartyRoster()
		{
			AIController ai = AIController;
			if (ai != null && ai.BehaviorStack != null)
			{
				ai.BehaviorStack.ClearQueuedBehaviors();
			}
			HideDestination();
			HidePreviewDestination();
		}

		/// <summary>
		/// Called before the PartyMember component is removed from the character.
		/// </summary>
		public void PrepareRemovePartyMember()
		{
			PrepareAddToPartyRoster();
			m_partyMemberData = null;
		}
		#endregion

		#region Destination markers
		/// <summary>
		/// The marker showing where the member was ordered to go, while one is shown.
		/// </summary>
		public GameObject DestinationMarker { get; set; }

		/// <summary>
		/// The marker showing where the member would go, while the player aims an order.
		/// </summary>
		public GameObject PreviewDestinationMarker { get; set; }

		public void HideDestination()
		{
			if (DestinationMarker != null)
			{
				DestinationMarker.SetActive(false);
			}
		}

		public void HidePreviewDestination()
		{
			if (PreviewDestinationMarker != null)
			{
				PreviewDestinationMarker.SetActive(false);
			}
		}
		#endregion

		#region Abilities and weapons
		/// <summary>
		/// Uses an ability ordered from the UI through the member's AI: an active modal ability is
		/// switched off; one that is not ready is refused; a modal one waits in the AI's modal stack
		/// to switch on; any other is cast at the member by the AI's cast behaviour.
		/// </summary>
		public void TriggerAbility(GenericAbility ability, AttackBase attack, bool empower)
		{
			if (ability == null)
			{
				return;
			}
			if (ability.GenericAbilityData.IsModal && ability.IsActive)
			{
				ability.Deactivate();
				return;
			}
			if (!ability.Ready)
			{
				return;
			}
			if (ability.GenericAbilityData.IsModal)
			{
				AIController.ModalStack.Push(ability);
				return;
			}
			AIBehavior cast = AIBehaviorManager.AllocateBehavior(AIBehaviorType.Cast);
			ActionParams actionParams = (ActionParams)cast.AIParams;
			actionParams.CurrentAction = AIBehaviorManager.AllocateCastAction(gameObject, gameObject, ability);
			actionParams.CurrentAttack = attack;
			AIController.BehaviorStack.PushBehavior(cast);
		}

		/// <summary>
		/// After a weapon set change the member's queued orders, made with the old weapons, are
		/// dropped (a summoned weapon keeps them: the summon was one of those orders), and its
		/// recovery state is refreshed. The recovery penalty itself is applied by CharacterStats
		/// when the equipment change is raised.
		/// </summary>
		public void UpdateStateAfterWeaponSetChange(bool summonedWeapon, bool enforceRecoveryPenalty)
		{
			AIController ai = AIController;
			if (!summonedWeapon && ai != null && ai.BehaviorStack != null)
			{
				ai.BehaviorStack.ClearQueuedBehaviors();
			}
			UpdateRecoveryState();
		}

		/// <summary>
		/// Brings the recovery timer back to a valid state (never below zero) after a level load or
		/// a weapon change.
		/// </summary>
		public void UpdateRecoveryState()
		{
			CharacterStats stats = CharacterStats;
			if (stats != null && stats.RecoveryTimer < 0f)
			{
				stats.RecoveryTimer = 0f;
			}
		}
		#endregion

		protected override void OnyxDestroy()
		{
			m_destroying = true;
			base.OnyxDestroy();
		}
	}
}
