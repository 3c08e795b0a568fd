using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Onyx;
using OEIFormats.FlowCharts;
using StringBuilder = System.Text.StringBuilder;
using Game.GameData;
using Game.AI;

namespace Game {
    /// <summary>
    /// Core state for the Ship Duel sequence.
    /// This is primarily managed by the ShipDuelManager class. The AI also requests
    /// instances and uses it in its deep search. The main concept of a "state" is that
    /// it has all the information required to make the next move, and management of that
    /// update (turn orders, damage, etc) can be ran from update to update.
    /// </summary>
    public class ShipDuelState {

        /// <summary>
        /// Convenience constructor, initializes members with their required constructors.
        /// </summary>
        public ShipDuelState() {
            // Both ship states hold a back-reference to this duel state, which they use to read
            // the shared turn, distance and simulation flag.
            Player = new ShipState(this);
            Opponent = new ShipState(this);
        }

        /// <summary>
        /// Starts at zero after Reset and is incremented by NewRound, so the first round played is
        /// round 1.
        /// </summary>
        public int RoundNumber        { get; private set; }
        public ShipState Player       { get; private set; }
        public ShipState Opponent     { get; private set; }
        public ShipDuelParticipant WhoseTurn { get; private set; }

        /// <summary>
        /// The participant who holds the advantage for the current round.
        /// </summary>
        public ShipDuelParticipant Advantage;

        /// <summary>
        /// Whether this state is a simulation (AI search); simulated states skip audio and console output.
        /// </summary>
        public bool IsSimulating;

        /// <summary>
        /// Checks equality on all member variables. Note: this can be an expensive 
        /// function to call - if it eventually gets bogged down, I might consider 
        /// optimizing it to do in-depth checks on only what has changed.
        /// </summary>
        public override bool Equals(object obj) {
            ShipDuelState other = obj as ShipDuelState;
            if (other != null) {
                // Equals and GetHashCode are used to compare AI search states, so any new field
                // that affects play must be added to both.
                return other.RoundNumber == RoundNumber &&
                        other.Player.Equals(Player) &&
                        other.Opponent.Equals(Opponent) &&
                        other.WhoseTurn == WhoseTurn &&
                        other.m_distance == m_distance &&
                        other.Advantage == Advantage;
            }
            return false;

        }

        /// <summary>
        /// Obviously, just a few hand-picked prime offsets to produce a pretty value.
        /// </summary>
        public override int GetHashCode() {
            // Overflow is harmless here because int arithmetic is unchecked by default and only
            // equality of hashes matters.
            return RoundNumber +
                Player.GetHashCode() * 13 +
                Opponent.GetHashCode() * 17 +
                (int)WhoseTurn * 19 +
                m_distance * 23 +
                (int)Advantage * 29;
        }

        /// <summary>
        ///  Gets or sets the global distance in meters between the two ships.
        /// </summary>
        public int Distance {
            get {
                return m_distance;
            }
            set {
                // Distance never goes negative; a value of zero is read as boarding range by
                // IsTerminalState and Evaluate.
                m_distance = Mathf.Max(0, value);
                if (!IsSimulating) {
                    // Example: with a RetreatDistance of 200 and a distance of 50, the audio
                    // parameter is 0.25, and it stays at 1 once the ships are beyond retreat
                    // range.
                    GlobalAudioManager.Instance.SetParameter("ship_duel_distance",
                        Mathf.Clamp01((float)m_distance / GameData.ShipDuelSettingsGameData.Instance.RetreatDistance));
                }
            }
        }
        private int m_distance;

        /// <summary>
        /// Determines whether this is the first turn of the round.
        /// </summary>
        public bool IsFirstTurnOfRound {
            get { return Player.TurnsTakenThisRound == 0 && Opponent.TurnsTakenThisRound == 0; }
        }

        /// <summary>
        /// Determines whether this is the last turn of the round for the current participant.
        /// </summary>
        public bool IsLastTurnOfRound {
            get {
                var whoseTurnShip = GetShip(WhoseTurn);
                // The other ship being out of turns means no turn follows this one in the round.
                var otherParticipantShip = GetShip(NextTurnRaw);
                return (whoseTurnShip.TurnsRemainingThisRound == 1 &&
                       !(otherParticipantShip.TurnsRemainingThisRound > 0));
            }
        }

        /// <summary>
        /// Determines whether this is last turn of the round for both participants.
        /// </summary>
        public bool IsRoundOver {
            get {
                // This is checked after WhoseTurn has moved on, and NextTurn falls back to the
                // same ship, so zero remaining means neither ship can act.
                return GetShip(WhoseTurn).TurnsRemainingThisRound <= 0;
            }
        }

        /// <summary>
        /// Gets a key structure that represents the current turn. Useful for doing simple equals queries.
        /// </summary>
        public ShipDuelTurnKey CurrentTurn {
            get {
                return new ShipDuelTurnKey(WhoseTurn, RoundNumber, GetShip(WhoseTurn).TurnsTakenThisRound);
            }
        }

        /// <summary>
        /// Gets the participant who is expected to be making the _next_ turn. Note: It is possible
        /// for this participant to take two turns in a row if the other is out of turns for the round.
        /// </summary>
        public ShipDuelParticipant NextTurn {
            get {
                var candidateNextTurn = NextTurnRaw;
                var candidateState = GetShip(candidateNextTurn);
                if (candidateState.TurnsRemainingThisRound > 0) {
                    return candidateNextTurn;
                } else {
                    return WhoseTurn;
                }
            }
        }

        /// <summary>
        /// Gets the next turn if these ships took turns in lock-step. This essentially just 
        /// alternates them, so if the player took the last turn, this will be the opponent's
        /// turn, if available, and vice versa.
        /// </summary>
        private ShipDuelParticipant NextTurnRaw {
            get {
                // This relies on Player and Opponent being the enum values 0 and 1; Actor and
                // NonActor must be flattened before using this arithmetic.
                return (ShipDuelParticipant)(1 - (int)WhoseTurn);
            }
        }

        /// <summary>
        /// Resets all data to a barebones constructed state - no data, make sure to put in valid data before use.
        /// </summary>
        public void Reset() {
            Player.Reset();
            Opponent.Reset();
            // Setting Distance through the property also pushes the audio parameter unless the
            // state is simulating.
            Distance = (int)Game.GameData.ShipDuelSettingsGameData.Instance.RetreatDistance;
            RoundNumber = 0;
        }

        /// <summary>
        /// Creates a deep clone.
        /// </summary>
        public ShipDuelState Clone() {
            return Clone(false);
        }

        /// <summary>
        /// Convenience function that also takes a flag to explicitly set this state as "simulating."
        /// This is used for debug printing and sound resolving.
        /// </summary>
        public ShipDuelState Clone(bool turnOnSimulate) {
            // Clones come from the manager's allocator, so Copy must overwrite every field that
            // was left on a reused instance.
            var clone = ShipDuelManager.AllocateShipDuelState();

            // Simulation is sticky: a clone of a simulating state is always simulating, whatever
            // the flag says.
            clone.IsSimulating = (this.IsSimulating) ? true : turnOnSimulate;

            clone.RoundNumber = RoundNumber;
            clone.Player.Copy(Player);
            clone.Opponent.Copy( Opponent);
            clone.WhoseTurn = WhoseTurn;
            // Assigning through the property clamps and may update audio, which is why
            // IsSimulating is copied before this.
            clone.Distance = Distance;
            clone.Advantage = Advantage;

            return clone;
        }

        /// <summary>
        /// Returns a weighted score stating which ship has the advantage, from the opponent's point of view.
        /// Used by the AI to compare different states.
        /// </summary>
        public float Evaluate() {
            float evaluation = 0f;

            // Evaluate reads health only after queued damage has been finalized, which AdvanceTurn
            // does at its start.
            if (Player.HasUnappliedDamage || Opponent.HasUnappliedDamage) {
                Debug.LogError("Unapplied ShipDamageInfo in Evaluate! The AI may have incorrect information.");
            }

            ShipDuelAIWeights weights = GameData.ShipDuelSettingsGameData.Instance.GlobalAIWeights;
            ShipDuelAIWeights opponentAIWeights = Opponent.Configuration.CaptainData.AIWeights;

            if (Player.IsDead) {
                evaluation += weights.OpponentDeathWeight * opponentAIWeights.OpponentDeathWeight;
            }
            else {
                float playerHullDamageRatio = Player.GetHullHealthRatio();
                float playerSailDamageRatio = Player.GetSailHealthRatio();

                evaluation -= playerHullDamageRatio * weights.OpponentHullDamageWeight * opponentAIWeights.OpponentHullDamageWeight;
                evaluation -= playerSailDamageRatio * weights.OpponentSailDamageWeight * opponentAIWeights.OpponentSailDamageWeight;
            }

            if (Opponent.IsDead) {
                // This assignment replaces rather than adds, so the opponent's own death overrides
                // every score gathered about the player above.
                evaluation = -weights.SelfDeathWeight * opponentAIWeights.SelfDeathWeight;
            } else {
                float opponentHullDamageRatio = Opponent.GetHullHealthRatio();
                float opponentSailDamageRatio = Opponent.GetSailHealthRatio();

                evaluation += opponentHullDamageRatio * weights.SelfHullDamageWeight * opponentAIWeights.SelfHullDamageWeight;
                evaluation += opponentSailDamageRatio * weights.SelfSailDamageWeight * opponentAIWeights.SelfSailDamageWeight;
            }

            evaluation -= (Opponent.GetTotalEventRoundsRemaining() * weights.SelfEventWeight * opponentAIWeights.SelfEventWeight);

            if ((!Player.IsDead) && (!Opponent.IsDead)) {
                if (Distance > Game.GameData.ShipDuelSettingsGameData.Instance.RetreatDistance) {
                    float playerHull = Player.GetHullHealthRatio();
                    float opponentHull = Opponent.GetHullHealthRatio();

                    // Example: player hull 0.8, opponent hull 0.5 and zero skews give 0.3 times
                    // the retreat weights, so retreating scores higher when the opponent is worse
                    // off.
                    evaluation += ((playerHull - opponentHull + weights.RetreatSkew + opponentAIWeights.RetreatSkew) * weights.RetreatWeight *opponentAIWeights.RetreatWeight);
                }
                else if (Distance <= 0f) {
                    // Boarding is scored only while both ships are alive; a dead ship's score
                    // comes from the death weights instead.
                    evaluation += weights.BoardingWeight * opponentAIWeights.BoardingWeight;
                }
            }

            return evaluation;
        }

        /// <summary>
        /// Determines if the state is a terminal state, i.e. whether one ship
        /// is dead, has retreated or has been boarded.
        /// </summary>
        public bool IsTerminalState() {
            // Float comparison with Distance is exact because Distance is an int that is clamped
            // to zero or more.
            return (Player.IsDead || Opponent.IsDead) ||
                (Distance > ShipDuelSettingsGameData.Instance.RetreatDistance) ||
                (Distance <= 0f);
        }

        /// <summary>
        /// Validates that the ship is indeed this ship's turn, and gets the ship data.
        /// </summary>
        public ShipState GetShipToAct(ShipDuelParticipant participant) {
            // Every action goes through here, so acting out of turn throws instead of silently
            // changing the state.
            if (participant != WhoseTurn) {
                throw new InvalidOperationException("It isn't '" + participant + "'s turn, but that ship attempted to take an action.");
            }

            return GetShip(participant);
        }

        /// <summary>
        /// Helper function to get the ship state given the ScriptableObject that
        /// represents their configuration.
        /// </summary>
        public ShipState GetShip(ShipConfiguration configuration) {
            if (Opponent.Configuration == configuration) {
                return Opponent;
            } else if (Player.Configuration == configuration) {
                return Player;
            } else {
                // This returns null when the configuration belongs to neither ship; callers must
                // check for it.
                return null;
            }
        }

        /// <summary>
        /// Flattens a ShipDuelParticipant enumeration down into 'AI/Player'
        /// for the actor property and 'Player/Opponent' for the non-actor.
        /// </summary>
        public ShipDuelParticipant FlattenParticipant(ShipDuelParticipant participant) {
            switch (participant) {
                case ShipDuelParticipant.Actor:
                    return WhoseTurn;
                case ShipDuelParticipant.NonActor:
                    // This assumes WhoseTurn is always Player or Opponent and never Actor or
                    // NonActor.
                    return (ShipDuelParticipant)(1 - (int)WhoseTurn);
                default:
                    return participant;
            }
        }

        /// <summary>
        /// Gets the state of the ship as specified by the participant.
        /// </summary>
        public ShipState GetShip(ShipDuelParticipant participant) {
            var actualParticipant = FlattenParticipant(participant);
            switch (actualParticipant) {
                case ShipDuelParticipant.Player:
                    return Player;
                case ShipDuelParticipant.Opponent:
                    return Opponent;
                default:
                    // This throws only when flattening left a value other than Player or Opponent.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Gets the state of the _other_ ship as specified by the participant.
        /// </summary>
        public ShipState GetOtherShip(ShipDuelParticipant participant) {
            var actualParticipant = FlattenParticipant(participant);
            switch (actualParticipant) {
                case ShipDuelParticipant.Player:
                    return Opponent;
                case ShipDuelParticipant.Opponent:
                    return Player;
                default:
                    throw new NotImplementedException();
            }
        }

        public ShipDuelParticipant GetOtherParticipant(ShipDuelParticipant participant) {
            return (ShipDuelParticipant)(1 - (int)FlattenParticipant(participant));
        }

        /// <summary>
        /// Advances the turn order, executes needed ongoing action stuff to reset values, etc.
        /// </summary>
        public void AdvanceTurn() {
            AdvanceTurn(null);
        }

        /// <summary>
        /// Convenience function that takes a new forced advantage for exploiting an enemy.
        /// </summary>
        public void AdvanceTurn(ShipDuelParticipant? forcedAdvantage) {
            // Queued damage is applied before the turn changes, so the death and health checks
            // that follow see the results.
            Player.FinalizeQueuedDamage();
            Opponent.FinalizeQueuedDamage();

            var participantToAdvertise = WhoseTurn;
            // The count is incremented before NextTurn is read, because NextTurn and IsRoundOver
            // depend on the turns remaining.
            GetShip(participantToAdvertise).TurnsTakenThisRound++;

            WhoseTurn = NextTurn;
            // When the round ends, NewRound sets WhoseTurn to the advantage holder, and that ship
            // then gets StartMyTurn below.
            if (IsRoundOver) {
                NewRound(forcedAdvantage);
            } else {
                // The start-turn sound plays only mid-round; NewRound plays the start-round sound
                // instead.
                PlayAudioEvent(WhoseTurn, "ship_start_turn");
            }
            // The per-ship start runs after the turn owner is final, so it reaches the correct
            // ship even across a round change.
            GetShip(WhoseTurn).StartMyTurn();
            Player.StartAnyTurn();
            Opponent.StartAnyTurn();
        }

        /// <summary>
        /// Creates a new round, and determines WhoseTurn it is by calculating who has the advantage.
        /// </summary>
        public void NewRound(ShipDuelParticipant? forcedAdvantage) {
            Player.StartRound();
            Opponent.StartRound();
            ++RoundNumber;

            if (forcedAdvantage.HasValue) {
                Advantage = forcedAdvantage.Value;
            } else {
                CalculateAdvantage();
            }

            // The advantage holder always opens the round.
            WhoseTurn = Advantage;
            PlayAudioEvent(WhoseTurn, "ship_start_round");
        }

        public void CalculateAdvantage() {
            StatBreakdown playerBreakdown   = null;
            StatBreakdown opponentBreakdown = null;

            // The breakdowns stay null while simulating, which avoids creating display data during
            // the AI search.
            if (!IsSimulating) {
                playerBreakdown   = new StatBreakdown(StringTableType.Gui, 3229);
                opponentBreakdown = new StatBreakdown(StringTableType.Gui, 3229);
            }

            var playerAdvantage   = Player.GetAdvantageValue(  playerBreakdown);
            var opponentAdvantage = Opponent.GetAdvantageValue(opponentBreakdown);

            // Ties go to the player.
            if (playerAdvantage >= opponentAdvantage) {
                Advantage = ShipDuelParticipant.Player;
            }
            else {
                Advantage = ShipDuelParticipant.Opponent;
            }

            // The null breakdowns are never touched here, because this branch also requires that
            // the state is not simulating.
            if ((!IsSimulating) && ShipDuelManager.LogRolls) {
                playerBreakdown.Total = playerAdvantage;
                opponentBreakdown.Total = opponentAdvantage;

                var playerChat   = playerAdvantage.ToString()   + " (" + playerBreakdown.GetString  (", ", true) + ")";
                var opponentChat = opponentAdvantage.ToString() + " (" + opponentBreakdown.GetString(", ", true) + ")";
                var advantageKey = Advantage.ToString() + " Advantage";
                AddConsoleMessage(string.Format("{0}:\n {1} vs\n {2}", advantageKey, playerChat, opponentChat));
            }
        }

        public float GetPlayerWinsAdvantageChance() {
            int playerAdvantage = Player.GetAdvantageBonus();
            int opponentAdvantage = Opponent.GetAdvantageValue();

            // The chance drops by 1/101 for each point of the opponent's lead. Example: a lead of
            // 50 gives 1 - 50/101, about 0.505, and ties or a player lead clamp to 1.
            return Mathf.Clamp01(1f - (opponentAdvantage - playerAdvantage) / 101f);
        }

        public bool IsCannonReady(ShipDuelParticipant participant, ShipUpgradeSlotKey slot) {
            return GetShip(participant).IsCannonReady(slot, CurrentTurn);
        }

        /// <summary>
        /// Convenience function for adding plain text to the console.
        /// </summary>
        public void AddConsoleMessage(string message) {
            AddConsoleMessage(new ShipDuelLogMessage(message));
        }

        public void AddConsoleMessage(ShipDuelLogMessage message) {
            if (!IsSimulating) {
                // Console output is skipped in AI simulations so that searched states do not spam
                // the log.
                var consoleMessage = new ConsoleMessage(message.Text, null, ConsoleState.Both, Scripts.ConsoleNotifyColor);
                consoleMessage.UserData = message;
                Onyx.Console.Instance.AddMessage(consoleMessage);
            }
        }

        public void PlayAudioEvent(ShipDuelParticipant participant, string eventName) {
            if (!IsSimulating) {
                SingletonBehavior<ShipDuelManager>.Instance.PlayAudioEvent(participant, eventName);
            }
        }

        public bool HasOngoingAction(ShipDuelParticipant participant) {
            var state = GetShip(participant);
            return state.HasOngoingAction;
        }

        public bool HasOngoingAction(ShipDuelParticipant participant, ShipDuelActionType actionType) {
            var state = GetShip(participant);
            // This matches only when the ongoing action is the same type as the ship's most recent
            // action.
            return state.HasOngoingAction && state.ImmediatePreviousAction == actionType;
        }

        public bool IsActionValid(ShipDuelParticipant participant, ShipDuelActionType action) {
            // An action is valid only on the participant's own turn; unlike DoAction, this check
            // returns false instead of throwing.
            return (WhoseTurn == participant) && GetShip(participant).IsActionValid(action);
        }

        public ShipDuelActionResult DoAction(ShipDuelParticipant participant, ShipDuelActionKey action) {
            return GetShipToAct(participant).DoAction(action);
        }

        public IEnumerable<ShipDuelState> MinimaxDoAction(ShipDuelParticipant participant, ShipDuelActionKey action)
        {
            return GetShipToAct(participant).MinimaxDoAction(action);
        }
    }
}
