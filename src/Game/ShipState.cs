using System;
using System.Collections.Generic;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A ship as it stands in a ship duel: a copy of its configuration (health, crew) that the duel
	/// changes, plus the duel's own values: bearing to the other ship, turns taken this round, the
	/// cannons' reload, queued damage, injured crew and the duel events on board. Configuration is
	/// the configuration the ship came from, shared by every clone of the state. A ShipState with
	/// no duel (ParentState null) is a ship of the player's fleet.
	/// </summary>
	public class ShipState : ShipConfiguration, IShipStatus
	{
		/// <summary>
		/// Something that happens on a given turn, shown on the duel's turn track.
		/// </summary>
		public interface IEvent
		{
			bool TicksOnTurn(ShipDuelTurnKey turn);

			string GetTickString();
		}

		/// <summary>
		/// Rounds a battery needs after firing before it can fire again.
		/// </summary>
		public const int CannonReloadRounds = 2;

		/// <summary>
		/// Chance of a shot to hit at point-blank range; it falls to half at retreat range.
		/// </summary>
		public const float BaseCannonHitChance = 0.6f;

		public ShipState(ShipDuelState parentState)
		{
			ParentState = parentState;
		}

		public ShipDuelState ParentState { get; private set; }

		/// <summary>
		/// The configuration this state was made from; for a fleet ship, the state itself.
		/// </summary>
		public ShipConfiguration Configuration
		{
			get { return m_configuration ?? this; }
		}
		private ShipConfiguration m_configuration;

		public ShipDuelParticipant ParticipantType
		{
			get { return (ParentState != null && ParentState.Opponent == this) ? ShipDuelParticipant.Opponent : ShipDuelParticipant.Player; }
		}

		public bool IsPlayer
		{
			get { return ParticipantType == ShipDuelParticipant.Player; }
		}

		public ShipCombatRelativeBearing BearingToOther;
		public ShipDeathType DeathType;
		public int TurnsTakenThisRound;
		public int TurnsPerRound = 1;
		public ShipDuelActionType ImmediatePreviousAction;

		/// <summary>
		/// A reverse turn takes two of the ship's turns: the second half is done at the start of
		/// its next turn.
		/// </summary>
		private bool m_reverseTurnOngoing;

		private Dictionary<ShipUpgradeSlotKey, ShipDuelTurnKey> m_cannonFiredTurn = new Dictionary<ShipUpgradeSlotKey, ShipDuelTurnKey>();
		private List<ShipDamageInfo> m_queuedDamage = new List<ShipDamageInfo>();
		private List<ShipCrewMember> m_injuredCrew = new List<ShipCrewMember>();
		private List<ShipDuelEventInstance> m_events = new List<ShipDuelEventInstance>();

		public int TurnsRemainingThisRound
		{
			get { return IsDead ? 0 : TurnsPerRound - TurnsTakenThisRound; }
		}

		public bool IsDead
		{
			get { return DeathType != ShipDeathType.None; }
		}

		public bool HasOngoingAction
		{
			get { return m_reverseTurnOngoing; }
		}

		public bool HasUnappliedDamage
		{
			get { return m_queuedDamage.Count > 0; }
		}

		public IList<ShipDuelEventInstance> Events
		{
			get { return m_events; }
		}

		public int CurrentInjuredCrewCount
		{
			get { return m_injuredCrew.Count; }
		}

		public float CurrentInjuredCrewRatio
		{
			get
			{
				int crewCount = GetActiveCrewCount();
				return crewCount > 0 ? m_injuredCrew.Count / (float)crewCount : 0f;
			}
		}

		/// <summary>
		/// Takes the configuration's ship, captain, health and crew for a new duel.
		/// </summary>
		public void Initialize(ShipConfiguration configuration)
		{
			Reset();
			m_configuration = configuration;
			CopyConfiguration(configuration);
		}

		public void Reset()
		{
			BearingToOther = ShipCombatRelativeBearing.Fore;
			DeathType = ShipDeathType.None;
			TurnsTakenThisRound = 0;
			TurnsPerRound = 1;
			ImmediatePreviousAction = ShipDuelActionType.Hold;
			m_reverseTurnOngoing = false;
			m_cannonFiredTurn.Clear();
			m_queuedDamage.Clear();
			m_injuredCrew.Clear();
			m_events.Clear();
		}

		/// <summary>
		/// Makes this state a deep copy of the other; events are cloned onto this state.
		/// </summary>
		public void Copy(ShipState other)
		{
			m_configuration = other.m_configuration;
			CopyConfiguration(other);
			BearingToOther = other.BearingToOther;
			DeathType = other.DeathType;
			TurnsTakenThisRound = other.TurnsTakenThisRound;
			TurnsPerRound = other.TurnsPerRound;
			ImmediatePreviousAction = other.ImmediatePreviousAction;
			m_reverseTurnOngoing = other.m_reverseTurnOngoing;
			m_cannonFiredTurn = new Dictionary<ShipUpgradeSlotKey, ShipDuelTurnKey>(other.m_cannonFiredTurn);
			m_queuedDamage = new List<ShipDamageInfo>(other.m_queuedDamage);
			m_injuredCrew = new List<ShipCrewMember>(other.m_injuredCrew);
			m_events = new List<ShipDuelEventInstance>(other.m_events.Count);
			for (int i = 0; i < other.m_events.Count; i++)
			{
				m_events.Add(other.m_events[i].Clone(this));
			}
		}

		public override bool Equals(object obj)
		{
			ShipState other = obj as ShipState;
			if (other == null)
			{
				return false;
			}
			if (other.m_events.Count != m_events.Count)
			{
				return false;
			}
			for (int i = 0; i < m_events.Count; i++)
			{
				if (!other.m_events[i].Equals(m_events[i]))
				{
					return false;
				}
			}
			return other.Configuration == Configuration &&
				other.CurrentHullHealth == CurrentHullHealth &&
				other.CurrentSailHealth == CurrentSailHealth &&
				other.BearingToOther == BearingToOther &&
				other.DeathType == DeathType &&
				other.TurnsTakenThisRound == TurnsTakenThisRound &&
				other.m_reverseTurnOngoing == m_reverseTurnOngoing &&
				other.m_injuredCrew.Count == m_injuredCrew.Count &&
				other.m_cannonFiredTurn.Count == m_cannonFiredTurn.Count;
		}

		public override int GetHashCode()
		{
			return CurrentHullHealth +
				CurrentSailHealth * 7 +
				(int)BearingToOther * 11 +
				(int)DeathType * 13 +
				TurnsTakenThisRound * 17 +
				m_injuredCrew.Count * 19 +
				m_events.Count * 23;
		}

		public float GetHullHealthRatio()
		{
			return CurrentHullHealthRatio;
		}

		public float GetSailHealthRatio()
		{
			return CurrentSailHealthRatio;
		}

		/// <summary>
		/// The man-turns still needed by every event on board.
		/// </summary>
		public float GetTotalEventRoundsRemaining()
		{
			float total = 0f;
			for (int i = 0; i < m_events.Count; i++)
			{
				total += Mathf.Max(0f, m_events[i].GetRemainingManTurns());
			}
			return total;
		}

		public void AddEvent(ShipDuelEventGameData eventData)
		{
			m_events.Add(new ShipDuelEventInstance(this, eventData, ParentState.CurrentTurn));
		}

		#region Turns
		public void StartRound()
		{
			TurnsTakenThisRound = 0;
		}

		/// <summary>
		/// Runs when this ship's turn begins: finishes a reverse turn and works the events on board,
		/// resolving those that are dealt with.
		/// </summary>
		public void StartMyTurn()
		{
			if (m_reverseTurnOngoing)
			{
				m_reverseTurnOngoing = false;
				Rotate(1);
			}

			for (int i = m_events.Count - 1; i >= 0; i--)
			{
				ShipDuelEventInstance duelEvent = m_events[i];
				duelEvent.Update();
				if (duelEvent.IsDead)
				{
					duelEvent.Resolve();
					m_events.RemoveAt(i);
				}
			}
			FinalizeQueuedDamage();
		}

		/// <summary>
		/// Runs for both ships on every turn change.
		/// </summary>
		public void StartAnyTurn()
		{
			if (!IsDead && CurrentHullHealth <= 0)
			{
				Sink(ShipDeathType.Exploded);
			}
		}
		#endregion

		#region Advantage
		/// <summary>
		/// The ship's lead in taking the first turn of a round: its combat speed and the ranks of
		/// its helmsmen.
		/// </summary>
		public int GetAdvantageBonus(StatBreakdown breakdown = null)
		{
			int speed = GetAttribute(ShipAttributeType.CombatSpeed);
			int helm = GetTotalJobRanks(ShipCrewJobType.Helmsman);
			StatBreakdown.SetBaseValue(breakdown, speed);
			StatBreakdown.AddAdditiveBonus(breakdown, helm, "Helmsman");
			return speed + helm;
		}

		/// <summary>
		/// The player's advantage is the bonus plus a roll of 0 to 100; the opponent's is the bonus
		/// alone, so the player takes the round when the roll covers the opponent's lead.
		/// </summary>
		public int GetAdvantageValue(StatBreakdown breakdown = null)
		{
			int value = GetAdvantageBonus(breakdown);
			if (IsPlayer)
			{
				int roll = OEIRandom.RangeInclusive(0, 100);
				StatBreakdown.AddAdditiveBonus(breakdown, roll, "Roll");
				value += roll;
			}
			return value;
		}
		#endregion

		#region Cannons
		/// <summary>
		/// The battery that faces the other ship on the given bearing.
		/// </summary>
		public static ShipUpgradeSlotKey GetBatteryForBearing(ShipCombatRelativeBearing bearing)
		{
			switch (bearing)
			{
				case ShipCombatRelativeBearing.Fore:
					return new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsFore);
				case ShipCombatRelativeBearing.Starboard:
					return new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsStarboard);
				case ShipCombatRelativeBearing.Aft:
					return new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsAft);
				default:
					return new ShipUpgradeSlotKey(ShipUpgradeSlotType.CannonsPort);
			}
		}

		/// <summary>
		/// The ammunition a volley of the battery uses: the AmmoConsumption of the cannon upgrade in
		/// its slot, as the orders window counts it (none for a slot without one).
		/// </summary>
		public int GetCannonAmmoConsumption(ShipUpgradeSlotKey slot)
		{
			ShipUpgradeItem cannon = GetUpgradeInSlot(slot);
			ShipUpgradeCannonComponent component = cannon != null ? cannon.ItemData.GetComponent<ShipUpgradeCannonComponent>() : null;
			return component != null ? component.AmmoConsumption : 0;
		}

		public int GetCannonRemainingReloadTurns(ShipUpgradeSlotKey slot, ShipDuelTurnKey currentTurn)
		{
			ShipDuelTurnKey firedTurn;
			if (!m_cannonFiredTurn.TryGetValue(slot, out firedTurn))
			{
				return 0;
			}
			return Mathf.Max(0, firedTurn.Round + CannonReloadRounds - currentTurn.Round);
		}

		public bool IsCannonLoaded(ShipUpgradeSlotKey slot, ShipDuelTurnKey currentTurn)
		{
			return GetCannonRemainingReloadTurns(slot, currentTurn) <= 0;
		}

		public bool IsCannonReady(ShipUpgradeSlotKey slot, ShipDuelTurnKey currentTurn)
		{
			return !IsDead && IsCannonLoaded(slot, currentTurn);
		}

		/// <summary>
		/// The chance of one shot from the battery to hit, in percent (it may pass 100): it falls
		/// with distance, and the cannoneers' ranks add ten each.
		/// </summary>
		public float CalculateCannonHitModifier(ShipUpgradeSlotKey slot, StatBreakdown breakdown)
		{
			float retreatDistance = ShipDuelSettingsGameData.Instance.RetreatDistance;
			float distanceRatio = retreatDistance > 0f ? Mathf.Clamp01(ParentState.Distance / retreatDistance) : 0f;
			float chance = 100f * BaseCannonHitChance * (1f - 0.5f * distanceRatio);
			StatBreakdown.SetBaseValue(breakdown, chance);
			float cannoneers = 10f * GetTotalJobRanks(ShipCrewJobType.Cannoneer);
			StatBreakdown.AddAdditiveBonus(breakdown, cannoneers, "Cannoneer");
			return chance + cannoneers;
		}
		#endregion

		#region Movement
		/// <summary>
		/// How far the ship moves in one turn at the given share of full sail: its combat speed,
		/// less the share of its sails that is torn.
		/// </summary>
		public float GetMovementDistance(float sailFactor)
		{
			return GetAttribute(ShipAttributeType.CombatSpeed) * sailFactor * CurrentSailHealthRatio;
		}

		/// <summary>
		/// Turns the ship by quarter turns to starboard (negative to port); the other ship's
		/// bearing moves the other way round.
		/// </summary>
		private void Rotate(int quarterTurnsToStarboard)
		{
			int bearing = ((int)BearingToOther - quarterTurnsToStarboard) % 4;
			if (bearing < 0)
			{
				bearing += 4;
			}
			BearingToOther = (ShipCombatRelativeBearing)bearing;
		}

		private void Sail(float sailFactor)
		{
			int moveDistance = Mathf.RoundToInt(GetMovementDistance(sailFactor));
			switch (BearingToOther)
			{
				case ShipCombatRelativeBearing.Fore:
					ParentState.Distance -= moveDistance;
					break;
				case ShipCombatRelativeBearing.Aft:
					ParentState.Distance += moveDistance;
					break;
			}
		}
		#endregion

		#region Actions
		public bool IsActionValid(ShipDuelActionType action)
		{
			if (IsDead || m_reverseTurnOngoing)
			{
				return action == ShipDuelActionType.Hold;
			}
			switch (action)
			{
				case ShipDuelActionType.Hold:
					return true;
				case ShipDuelActionType.FireCannons:
					return GetMinimumCannonNotReadyReason() == CannonNotReadyReason.None;
				default:
					return GetWhyCannotMoveReason(action) == ShipCannotMoveReason.None;
			}
		}

		/// <summary>
		/// Why the battery facing the other ship cannot fire: it is reloading, no cannoneer is
		/// seated (on a ship that has cannoneer slots), or the player's ship lacks the ammunition
		/// for a volley.
		/// </summary>
		public CannonNotReadyReason GetMinimumCannonNotReadyReason()
		{
			if (!IsCannonLoaded(GetBatteryForBearing(BearingToOther), ParentState.CurrentTurn))
			{
				return CannonNotReadyReason.Reloading;
			}
			if (GetSlotCount(ShipCrewJobType.Cannoneer) > 0 && GetActiveCrewCount(ShipCrewJobType.Cannoneer) == 0)
			{
				return CannonNotReadyReason.NoCannoneer;
			}
			if (IsPlayer && ShipManager.Instance != null && ShipManager.Instance.GetCurrentSupplyCount(ShipSupplyType.Ammunition) < GetCannonAmmoConsumption(GetBatteryForBearing(BearingToOther)))
			{
				return CannonNotReadyReason.InsufficientAmmo;
			}
			return CannonNotReadyReason.None;
		}

		/// <summary>
		/// Why the ship cannot make the move: sailing needs sails and (on ships that have the
		/// slots) a deckhand, turning needs a helmsman.
		/// </summary>
		public ShipCannotMoveReason GetWhyCannotMoveReason(ShipDuelActionType action)
		{
			switch (action)
			{
				case ShipDuelActionType.SailHalf:
				case ShipDuelActionType.SailFull:
					if (CurrentSailHealth <= 0)
					{
						return ShipCannotMoveReason.SailsDestroyed;
					}
					if (GetSlotCount(ShipCrewJobType.Deckhand) > 0 && GetActiveCrewCount(ShipCrewJobType.Deckhand) == 0)
					{
						return ShipCannotMoveReason.NoDeckhand;
					}
					break;
				case ShipDuelActionType.TurnPort:
				case ShipDuelActionType.TurnStarboard:
				case ShipDuelActionType.TurnReverse:
					if (GetSlotCount(ShipCrewJobType.Helmsman) > 0 && GetActiveCrewCount(ShipCrewJobType.Helmsman) == 0)
					{
						return ShipCannotMoveReason.NoHelmsman;
					}
					break;
			}
			return ShipCannotMoveReason.None;
		}

		public bool IsCrewMemberAssignedToEvent(ShipCrewMember crewMember)
		{
			for (int i = 0; i < m_events.Count; i++)
			{
				if (m_events[i].IsCrewMemberAssigned(crewMember))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the action on this ship's turn; a volley's shots are rolled.
		/// </summary>
		public ShipDuelActionResult DoAction(ShipDuelActionKey action)
		{
			return DoAction(action, false);
		}

		/// <summary>
		/// The states the action can lead to, for the AI's search. The volley is not rolled: each
		/// shot does its expected share of damage, so one state stands for all outcomes.
		/// </summary>
		public IEnumerable<ShipDuelState> MinimaxDoAction(ShipDuelActionKey action)
		{
			ShipDuelState clone = ParentState.Clone(true);
			clone.GetShip(ParticipantType).DoAction(action, true);
			yield return clone;
		}

		private ShipDuelActionResult DoAction(ShipDuelActionKey action, bool expectedOutcome)
		{
			ShipDuelActionResult result = new ShipDuelActionResult(ParticipantType, action);
			switch (action.ActionType)
			{
				case ShipDuelActionType.SailHalf:
					Sail(0.5f);
					break;
				case ShipDuelActionType.SailFull:
					Sail(1f);
					break;
				case ShipDuelActionType.TurnPort:
					Rotate(-1);
					break;
				case ShipDuelActionType.TurnStarboard:
					Rotate(1);
					break;
				case ShipDuelActionType.TurnReverse:
					Rotate(1);
					m_reverseTurnOngoing = true;
					break;
				case ShipDuelActionType.FireCannons:
					FireCannons(result, action.AmmoType, expectedOutcome);
					break;
			}
			ImmediatePreviousAction = action.ActionType;
			ParentState.AddConsoleMessage(ParticipantType + ": " + action);
			return result;
		}

		/// <summary>
		/// Each ready cannon of the battery facing the other ship fires one shot of the ammunition
		/// asked for (the player's: the orders window's ammunition, from the cannons it leaves
		/// switched on), as its cannon takes it; a hit does the ammunition's damage to each of its
		/// damage types, one damage entry each.
		/// </summary>
		private void FireCannons(ShipDuelActionResult result, ShipDuelAmmoTypeGameData ammoType, bool expectedOutcome)
		{
			ShipUpgradeSlotKey battery = GetBatteryForBearing(BearingToOther);
			ShipState target = ParentState.GetOtherShip(ParticipantType);
			UIShipStatusManager orders = IsPlayer ? UISingletonHudWindow<UIShipStatusManager>.Instance : null;
			if (orders != null && ammoType == null)
			{
				ammoType = orders.GetAmmoType();
			}
			int ammoUsed = 0;
			int shots = 0;

			if (!expectedOutcome)
			{
				ParentState.AddConsoleMessage(new ShipDuelLogMessage(ParticipantType + " fires a volley.", ShipDuelLogMessage.MessageType.Standard, 0, null));
			}
			foreach (ShipUpgradeItem cannon in GetUpgradesOfType(ShipUpgradeType.Cannons))
			{
				ShipUpgradeSlotKey slot = GetSlotForUpgrade(cannon);
				if (slot.SlotType != battery.SlotType || !IsCannonReady(slot, ParentState.CurrentTurn) || (orders != null && !orders.GetCannonEnabled(slot)))
				{
					continue;
				}
				ShipDuelAmmoTypeGameData ammo = cannon.ValidateAmmoType(ammoType);
				ShipDuelDamageTypeWeight[] damageTypes = ammo != null ? ammo.DamageTypes : new ShipDuelDamageTypeWeight[0];
				float hitChance = Mathf.Clamp01(CalculateCannonHitModifier(slot, null) / 100f);
				if (expectedOutcome)
				{
					for (int i = 0; i < damageTypes.Length; i++)
					{
						int expected = Mathf.RoundToInt(hitChance * damageTypes[i].Weight);
						result.DamageInfo.Add(new ShipDamageInfo(damageTypes[i].DamageType, expected, expected > 0));
						target.DoDamage(damageTypes[i].DamageType, expected);
					}
				}
				else
				{
					bool hit = OEIRandom.Chance(hitChance);
					shots++;
					ParentState.AddConsoleMessage(new ShipDuelLogMessage("Shot " + shots, ShipDuelLogMessage.MessageType.CannonFire, 1, null));
					for (int i = 0; i < damageTypes.Length; i++)
					{
						ShipDamageInfo shot = new ShipDamageInfo(damageTypes[i].DamageType, hit ? damageTypes[i].Weight : 0, hit);
						result.DamageInfo.Add(shot);
						if (hit)
						{
							target.DoDamage(shot.DamageType, shot.Amount);
							ParentState.AddConsoleMessage(new ShipDuelLogMessage(shot.DamageType + " hit for " + shot.Amount, ShipDuelLogMessage.MessageType.Damage, 1, shot));
						}
					}
					if (!hit)
					{
						ParentState.AddConsoleMessage(new ShipDuelLogMessage("Miss", ShipDuelLogMessage.MessageType.CannonMiss, 1, null));
					}
				}
				ammoUsed += GetCannonAmmoConsumption(slot);
				m_cannonFiredTurn[slot] = ParentState.CurrentTurn;
			}
			if (IsPlayer && !ParentState.IsSimulating && ShipManager.Instance != null)
			{
				ShipManager.Instance.AdjustSupplyCount(ShipSupplyType.Ammunition, -ammoUsed);
			}
			ParentState.PlayAudioEvent(ParticipantType, "ship_fire_cannons");
		}
		#endregion

		#region Damage
		/// <summary>
		/// Queues damage; it is applied when the turn changes (FinalizeQueuedDamage).
		/// </summary>
		public void DoDamage(ShipDuelDamageType damageType, int amount)
		{
			if (amount > 0)
			{
				m_queuedDamage.Add(new ShipDamageInfo(damageType, amount, true));
			}
		}

		public void FinalizeQueuedDamage()
		{
			for (int i = 0; i < m_queuedDamage.Count; i++)
			{
				ShipDamageInfo damage = m_queuedDamage[i];
				switch (damage.DamageType)
				{
					case ShipDuelDamageType.Hull:
						CurrentHullHealth = Mathf.Max(0, CurrentHullHealth - damage.Amount);
						break;
					case ShipDuelDamageType.Sail:
						CurrentSailHealth = Mathf.Max(0, CurrentSailHealth - damage.Amount);
						break;
					case ShipDuelDamageType.AnyCrew:
						InjureCrew(damage.Amount, ShipLocation.None);
						break;
					case ShipDuelDamageType.AboveDeckCrew:
						InjureCrew(damage.Amount, ShipLocation.AboveDeck);
						break;
					case ShipDuelDamageType.BelowDeckCrew:
						InjureCrew(damage.Amount, ShipLocation.BelowDeck);
						break;
				}
			}
			m_queuedDamage.Clear();
			if (!IsDead && CurrentHullHealth <= 0)
			{
				Sink(ShipDeathType.Exploded);
			}
		}

		/// <summary>
		/// Injures up to count healthy crew members, of the given deck (None for any).
		/// </summary>
		private void InjureCrew(int count, ShipLocation location)
		{
			foreach (ShipCrewMember crewMember in GetCrewMembers())
			{
				if (count <= 0)
				{
					break;
				}
				if (m_injuredCrew.Contains(crewMember))
				{
					continue;
				}
				if (location != ShipLocation.None && GetJobLocation(GetCrewJob(crewMember)) != location)
				{
					continue;
				}
				m_injuredCrew.Add(crewMember);
				count--;
			}
		}

		private static ShipLocation GetJobLocation(ShipCrewJobType jobType)
		{
			List<ShipCrewJobGameData> jobs = new List<ShipCrewJobGameData>();
			ResourceManager.GetGameDataObjects<ShipCrewJobGameData>(jobs);
			for (int i = 0; i < jobs.Count; i++)
			{
				if (jobs[i].Type == jobType)
				{
					return jobs[i].Location;
				}
			}
			return ShipLocation.None;
		}

		public bool IsCrewMemberInjured(ShipCrewMember crewMember)
		{
			return m_injuredCrew.Contains(crewMember);
		}

		public void Sink(ShipDeathType deathType)
		{
			if (!IsDead)
			{
				DeathType = deathType;
				ParentState.PlayAudioEvent(ParticipantType, "ship_sink");
			}
		}
		#endregion
	}
}
