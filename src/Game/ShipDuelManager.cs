using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Runs a ship duel: holds the current ShipDuelState, takes the player's actions, picks the
	/// opponent's by a minimax search over cloned states, advances the turns and ends the duel when
	/// a ship is sunk, has retreated or has been boarded. Duel states are pooled, since the search
	/// makes many of them.
	/// </summary>
	public class ShipDuelManager : SingletonBehavior<ShipDuelManager>
	{
		/// <summary>
		/// How many turns ahead the opponent looks.
		/// </summary>
		public int AISearchDepth = 3;

		/// <summary>
		/// Whether advantage rolls are written to the duel console.
		/// </summary>
		public static bool LogRolls = true;

		private static Stack<ShipDuelState> s_statePool = new Stack<ShipDuelState>();
		private static bool s_inCombatEncounter;
		private static bool s_duelActive;
		private static bool s_inDeckToDeckCombat;
		private static ShipDuelActionType? s_lastAIAction;

		public ShipDuelState CurrentState { get; private set; }

		/// <summary>
		/// The last action result of each side, indexed by ShipDuelParticipant (Player 0, Opponent 1).
		/// </summary>
		public ShipDuelActionResult[] LastResult = new ShipDuelActionResult[] { new ShipDuelActionResult(), new ShipDuelActionResult() };

		/// <summary>
		/// Raised when the duel ends, with the side that won (the player also wins by boarding; a
		/// retreat is won by the one that got away).
		/// </summary>
		public OnyxEvent<ShipDuelParticipant> OnDuelEnded = new OnyxEvent<ShipDuelParticipant>();

		public static bool IsWaitingForAI
		{
			get { return s_duelActive && Instance != null && Instance.CurrentState != null && Instance.CurrentState.WhoseTurn == ShipDuelParticipant.Opponent; }
		}

		public static bool IsWaitingForPlayer
		{
			get { return s_duelActive && Instance != null && Instance.CurrentState != null && Instance.CurrentState.WhoseTurn == ShipDuelParticipant.Player; }
		}

		/// <summary>
		/// The ammunition every ship carries, in display order.
		/// </summary>
		public static IEnumerable<ShipDuelAmmoTypeGameData> StandardAmmoTypes
		{
			get
			{
				List<ShipDuelAmmoTypeGameData> ammoTypes = new List<ShipDuelAmmoTypeGameData>();
				ResourceManager.GetGameDataObjects<ShipDuelAmmoTypeGameData>(ammoTypes);
				ammoTypes.RemoveAll(ammo => !ammo.IsStandard);
				ammoTypes.Sort((a, b) => a.UIOrder.CompareTo(b.UIOrder));
				return ammoTypes;
			}
		}

		public bool IsEnemySuperior
		{
			get { return CurrentState != null && CurrentState.Opponent.MaxHullHealth > CurrentState.Player.MaxHullHealth; }
		}

		/// <summary>
		/// Whether a ship combat encounter is under way: the duel, and the deck-to-deck fight that
		/// follows a boarding.
		/// </summary>
		public static bool IsInCombatEncounter()
		{
			return s_inCombatEncounter;
		}

		public static bool IsInDeckToDeckCombat()
		{
			return s_inDeckToDeckCombat;
		}

		/// <summary>
		/// Whether the action the opponent chose last is the given one.
		/// </summary>
		public static bool AIActionIs(ShipDuelActionType action)
		{
			return s_lastAIAction.HasValue && s_lastAIAction.Value == action;
		}

		public static ShipDuelState AllocateShipDuelState()
		{
			if (s_statePool.Count > 0)
			{
				return s_statePool.Pop();
			}
			return new ShipDuelState();
		}

		public static void ReleaseShipDuelState(ShipDuelState state)
		{
			if (state != null)
			{
				s_statePool.Push(state);
			}
		}

		/// <summary>
		/// Starts a duel between the two ships, at retreat distance, with the first round's advantage rolled.
		/// </summary>
		public void StartDuel(ShipConfiguration playerShip, ShipConfiguration opponentShip)
		{
			ShipDuelState state = AllocateShipDuelState();
			state.IsSimulating = false;
			state.Reset();
			state.Player.Initialize(playerShip);
			state.Opponent.Initialize(opponentShip);
			CurrentState = state;
			s_inCombatEncounter = true;
			s_duelActive = true;
			s_inDeckToDeckCombat = false;
			s_lastAIAction = null;
			state.NewRound(null);
			state.GetShip(state.WhoseTurn).StartMyTurn();
		}

		public ShipState GetShipState(ShipDuelParticipant participant)
		{
			return CurrentState.GetShip(participant);
		}

		public ShipConfiguration GetShipConfiguration(ShipDuelParticipant participant)
		{
			return CurrentState.GetShip(participant).Configuration;
		}

		public ShipType GetShipType(ShipDuelParticipant participant)
		{
			return GetShipConfiguration(participant).ShipType;
		}

		public bool HasPersonality(ShipDuelParticipant participant, ShipCrewPersonalityGameData personality)
		{
			List<ShipCrewPersonalityGameData> personalities = GetShipConfiguration(participant).CaptainData.Personalities;
			return personalities != null && personalities.Contains(personality);
		}

		public bool HasAdvantage(ShipDuelParticipant participant)
		{
			return CurrentState.Advantage == CurrentState.FlattenParticipant(participant);
		}

		/// <summary>
		/// Takes the player's action on the player's turn and moves the duel on.
		/// </summary>
		public ShipDuelActionResult DoPlayerAction(ShipDuelActionKey action)
		{
			return DoAction(ShipDuelParticipant.Player, action);
		}

		private ShipDuelActionResult DoAction(ShipDuelParticipant participant, ShipDuelActionKey action)
		{
			if (!s_duelActive)
			{
				return null;
			}
			ShipDuelActionResult result = CurrentState.DoAction(participant, action);
			LastResult[(int)participant] = result;
			CurrentState.AdvanceTurn();
			if (CurrentState.IsTerminalState())
			{
				EndDuel();
			}
			return result;
		}

		/// <summary>
		/// On the opponent's turn, searches for its best action and takes it.
		/// </summary>
		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (IsWaitingForAI)
			{
				ShipDuelActionKey action = ChooseAIAction(CurrentState, AISearchDepth);
				s_lastAIAction = action.ActionType;
				DoAction(ShipDuelParticipant.Opponent, action);
			}
		}

		/// <summary>
		/// The opponent's best action by a minimax search of the given depth, scored by ShipDuelState.Evaluate.
		/// </summary>
		public ShipDuelActionKey ChooseAIAction(ShipDuelState state, int depth)
		{
			ShipDuelActionKey bestAction;
			Minimax(state, Mathf.Max(1, depth), out bestAction);
			return bestAction;
		}

		/// <summary>
		/// The score of the state after the given number of turns, with the opponent taking its
		/// highest-scoring action and the player its lowest. Of actions that score the same, the
		/// one whose own result scores best is taken, so a gain now beats the same gain later.
		/// </summary>
		public static float Minimax(ShipDuelState state, int depth, out ShipDuelActionKey bestAction)
		{
			bestAction = new ShipDuelActionKey(ShipDuelActionType.Hold);
			if (depth <= 0 || state.IsTerminalState())
			{
				return state.Evaluate();
			}

			ShipDuelParticipant mover = state.WhoseTurn;
			bool maximizing = mover == ShipDuelParticipant.Opponent;
			float bestScore = maximizing ? float.MinValue : float.MaxValue;
			float bestNow = 0f;

			foreach (ShipDuelActionType actionType in System.Enum.GetValues(typeof(ShipDuelActionType)))
			{
				if (!state.IsActionValid(mover, actionType))
				{
					continue;
				}
				ShipDuelActionKey action = new ShipDuelActionKey(actionType);
				foreach (ShipDuelState child in state.MinimaxDoAction(mover, action))
				{
					child.AdvanceTurn();
					ShipDuelActionKey ignored;
					float score = Minimax(child, depth - 1, out ignored);
					float now = child.Evaluate();
					ReleaseShipDuelState(child);
					if (maximizing ? score > bestScore || (score == bestScore && now > bestNow) : score < bestScore || (score == bestScore && now < bestNow))
					{
						bestScore = score;
						bestNow = now;
						bestAction = action;
					}
				}
			}
			return bestScore;
		}

		/// <summary>
		/// Ends the duel: the player's ship keeps the damage taken, and boarding leads to deck-to-deck combat.
		/// </summary>
		public void EndDuel()
		{
			ShipDuelState state = CurrentState;
			ShipState player = state.Player;
			player.Configuration.CurrentHullHealth = player.CurrentHullHealth;
			player.Configuration.CurrentSailHealth = player.CurrentSailHealth;

			ShipDuelParticipant winner;
			if (state.Opponent.IsDead)
			{
				winner = ShipDuelParticipant.Player;
			}
			else if (player.IsDead)
			{
				winner = ShipDuelParticipant.Opponent;
			}
			else if (state.Distance <= 0)
			{
				winner = ShipDuelParticipant.Player;
				s_inDeckToDeckCombat = true;
			}
			else
			{
				winner = state.WhoseTurn == ShipDuelParticipant.Player ? ShipDuelParticipant.Opponent : ShipDuelParticipant.Player;
			}

			s_duelActive = false;
			s_inCombatEncounter = s_inDeckToDeckCombat;
			state.AddConsoleMessage("Ship duel over: " + winner + " wins.");
			OnDuelEnded.Trigger(winner);
		}

		/// <summary>
		/// Ends the deck-to-deck fight that followed a boarding.
		/// </summary>
		public static void EndDeckToDeckCombat()
		{
			s_inDeckToDeckCombat = false;
			s_inCombatEncounter = false;
		}

		public void PlayAudioEvent(ShipDuelParticipant participant, string eventName)
		{
			if (!string.IsNullOrEmpty(eventName))
			{
				AkSoundEngine.PostEvent(eventName, gameObject);
			}
		}

		protected override void OnyxDestroy()
		{
			s_duelActive = false;
			s_inCombatEncounter = false;
			base.OnyxDestroy();
		}
	}
}
