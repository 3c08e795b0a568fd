using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game {
    /// <summary>
    /// An instance of a ShipDuelEvent has its own synchronization information (and is persisted) as well as
    /// its own identifier, so that we can determine object identity in a multiple-instance environment.
    /// </summary>
    public class ShipDuelEventInstance : IGameDataInstance, IDisplayName, IIcon, IShipAssignTarget, ShipState.IEvent {

        public Guid ID;
        public ShipState ParentState;
        public int RoundsAlive;
        public float Progress;
        public readonly ShipDuelEventGameData EventData;
        public ShipDuelTurnKey NextTickTime;

        /// <summary>
        /// This constructor is using when generating the event for the first time - i.e.
        /// loaded off disk after a starting battle. For constructing off existing instances,
        /// use the copy constructor.
        /// </summary>
        public ShipDuelEventInstance(ShipState parentState, ShipDuelEventGameData eventType, ShipDuelTurnKey currentTurn) {
            ID = Guid.NewGuid();
            ParentState = parentState;
            EventData = eventType;
            RoundsAlive = 0;
            Progress = 0f;
            CrewAssigned = null;

            // The first tick is scheduled for the same turn slot in the next round, so no effect
            // applies in the round the event appears.
            NextTickTime = new ShipDuelTurnKey(parentState.ParticipantType, currentTurn.Round + 1, currentTurn.Turn);
        }

        public ShipDuelEventInstance(ShipState parentState, ShipDuelEventInstance other) {
            // The ID is kept so a cloned event is recognised as the same event across simulated
            // states.
            ID = other.ID;
            ParentState = parentState;
            EventData = other.EventData;
            RoundsAlive = other.RoundsAlive;
            Progress = other.Progress;
            NextTickTime = other.NextTickTime;

            if (other.CrewAssigned != null) {
                // The list is copied so that assignments made in a simulated clone do not change
                // the source event's crew.
                CrewAssigned = new List<ShipCrewMember>(other.CrewAssigned);
            } else {
                CrewAssigned = null;
            }
        }

        /// <summary>
        /// Gets the formally-assigned crew with this event.
        /// </summary>
        public List<ShipCrewMember> CrewAssigned { get; set; }

        /// <summary>
        /// Subscriber model for the above property.
        /// </summary>
        public OnyxEvent<ShipDuelEventInstance> OnAssignedCrewChanged {
            get {
                // The event object is created lazily; trigger sites check the field for null so
                // that events nobody listens to stay unallocated.
                if (m_onAssignedCrewChanged == null) {
                    m_onAssignedCrewChanged = new OnyxEvent<ShipDuelEventInstance>();
                }
                return m_onAssignedCrewChanged;
            }
        }
        private OnyxEvent<ShipDuelEventInstance> m_onAssignedCrewChanged;

        public bool IsDead { get {
            // Progress is counted in man-turns, so an event can finish in fewer turns when more
            // than one crew member works on it.
            return Progress >= EventData.TurnsToResolve;
        } }

        /// <summary>
        /// Computes a predicted turn key for when this duel event is expected to resolve.
        /// If something changes, such as ships can do something else that boosts progress,
        /// this key will change during that state, making it an unreliable value for persistence.
        /// </summary>
        public ShipDuelTurnKey ExpectedResolutionTurn {
            get {
                var progressRequired = GetRemainingManTurns();
                // If no healthy crew is assigned, the progress per turn is zero and this division
                // gives infinity.
                var turnsRequiredFloater = (progressRequired / GetProgressPerTurn(true));
                // Example: 3 man-turns remaining at 2 per turn rounds up to 2 turns ahead.
                var resolutionTurn = ParentState.ParentState.CurrentTurn.Advance(ParentState, Mathf.CeilToInt(turnsRequiredFloater));
                resolutionTurn.Participant = ParentState.ParticipantType;
                return resolutionTurn;
            }
        }

        /// <summary>
        /// Convenience - returns EventData.
        /// </summary>
        public GameDataObject GetGameData() {
            return EventData;
        }

        /// <summary>
        /// Creates a clone of this instance using the copy constructor. Use this in lieu of that constructor.
        /// </summary>
        public ShipDuelEventInstance Clone(ShipState parentState) {
            return new ShipDuelEventInstance(parentState, this);
        }
            
        /// <summary>
        /// Called in the Update loop, always run regardless of real time or AI sim. This
        /// computes progress and determines if it needs to apply effects.
        /// </summary>
        public void Update() {
            ShipDuelState duelState = ParentState.ParentState;

            var progress = GetProgressPerTurn(true);
            // Progress is added on every update whenever crew are working, whether or not the
            // event ticks on this turn.
            if(progress > 0) {
                if (!duelState.IsSimulating) {
                    SingletonBehavior<ShipDuelManager>.Instance.PlayAudioEvent(ParentState.ParticipantType, EventData.AudioEventProgress);
                }
                Progress += progress;
            }

            if (!IsDead) {
                // Effects fire only on the exact scheduled turn key, then the next tick is set one
                // round later in the same turn slot.
                if (duelState.CurrentTurn == NextTickTime) {
                    if (!duelState.IsSimulating) {
                        SingletonBehavior<ShipDuelManager>.Instance.PlayAudioEvent(ParentState.ParticipantType, EventData.AudioEventApplied);
                    }
                    RoundsAlive++;
                    for (int i = 0, length = EventData.Effects.Length; i < length; i++) {
                        EventData.Effects[i].Apply(duelState, ParentState, this);
                    }
                    // Effects may have changed state, so the rescheduled tick reads CurrentTurn
                    // again after they run.
                    NextTickTime = new ShipDuelTurnKey(ParentState.ParticipantType, duelState.CurrentTurn.Round + 1, duelState.CurrentTurn.Turn);
                }
            }
        }

        /// <summary>
        /// Always run regardless of real time or AI sim. Applies the event's on-resolve effects.
        /// </summary>
        public void Resolve() {
            for (int i = 0, length = EventData.OnResolveEffects.Length; i < length; i++) {
                EventData.OnResolveEffects[i].Apply(ParentState.ParentState, ParentState, this);
            }
        }

        /// <summary>
        /// Determines if the specified crew member is assigned to this event.
        /// </summary>
        public bool IsCrewMemberAssigned(ShipCrewMember crewMember) {
            return CrewAssigned != null && CrewAssigned.Contains(crewMember);
        }

        /// <summary>
        /// Assigns the given crew member to this ship duel event.
        /// </summary>
        public void AssignCrewMember(ShipCrewMember crewMember) {
            if (CrewAssigned == null) {
                CrewAssigned = new List<ShipCrewMember>();
            }
            // Assigning the same crew member twice does nothing and raises no change events.
            if (!CrewAssigned.Contains(crewMember)) {
                CrewAssigned.Add(crewMember);
                if (!ParentState.ParentState.IsSimulating) {
                    crewMember.OnEventAssignmentChanged.Trigger(crewMember);
                }

                if (m_onAssignedCrewChanged != null) {
                    m_onAssignedCrewChanged.Trigger(this);
                }
            }
        }

        /// <summary>
        /// Unassigns the given crew member from this ship event.
        /// </summary>
        public void UnassignCrewMember(ShipCrewMember crewMember) {
            // Nothing is triggered when the crew member was not assigned.
            if (CrewAssigned != null && CrewAssigned.Remove(crewMember)) {
                if (!ParentState.ParentState.IsSimulating) {
                    crewMember.OnEventAssignmentChanged.Trigger(crewMember);
                }

                if (m_onAssignedCrewChanged != null) {
                    m_onAssignedCrewChanged.Trigger(this);
                }
            }
        }

        /// <summary>
        /// Convenience function that gets the "man-turns" required for this event to finish.
        /// </summary>
        public float GetRemainingManTurns() {
            return EventData.TurnsToResolve - Progress;
        }

        /// <summary>
        /// Gets the current progress of this event, 0-1.
        /// </summary>
        public float GetCurrentProgress() {
            return Mathf.Clamp01(Progress / EventData.TurnsToResolve);
        }

        /// <summary>
        /// Gets the predicted progress, 0-1, with/without the captain's boatswain effects.
        /// </summary>
        public float GetProjectedProgress(bool includeBoatswain) {
            // This shows the progress after one more turn, clamped so overshooting the target
            // still reads as 1.
            return Mathf.Clamp01((Progress + GetProgressPerTurn(includeBoatswain)) / EventData.TurnsToResolve);
        }

        /// <summary>
        /// Gets the projected progress per turn (can change with captain-based and self-modifiers).
        /// </summary>
        public float GetProgressPerTurn(bool includeBoatswain) {

            // A null crew list means no one is assigned, so the event makes no progress.
            if (CrewAssigned == null) {
                return 0f;
            }

            float manTurnPerTurn = 1f;
            float baseProgress = 0f;

            foreach (ShipCrewMember assigned in CrewAssigned) {
                if (!ParentState.IsCrewMemberInjured(assigned)) {
                    // Injured crew stay assigned but add nothing. Example: with three assigned and
                    // one injured, base progress is 2.
                    baseProgress += manTurnPerTurn;
                }
            }

            var boatswainSlot = new ShipCrewSlotKey(ShipCrewJobType.Boatswain, 0);
            if (includeBoatswain && ParentState.Configuration.HasSlot(boatswainSlot)) {
                var boatswain = ParentState.GetActiveCrewInSlot(boatswainSlot);
                if(boatswain != null) {
                    //Note: Splitting the below by using each crew job might be an improvement for the future.
                    baseProgress *= boatswain.GetJobLevel(ShipCrewJobType.Boatswain).BoatswainEventRateMultiplier;
                }
            }
            return baseProgress;
        }

        public override string ToString() {
            return EventData.DebugName;
        }

        /// <summary>
        /// Determines equality with another event - basically just pegged on member values.
        /// </summary>
        public override bool Equals(object obj) {
            if(obj is ShipDuelEventInstance) {
                ShipDuelEventInstance other = (ShipDuelEventInstance)obj;

                // ID and NextTickTime are left out of the comparison, so events from separate
                // searches with matching values count as equal. This assumes both crew lists are
                // handled by the null-safe helper.
                return (other.RoundsAlive == RoundsAlive &&
                    other.Progress == Progress &&
                    other.EventData.Equals(EventData) &&
                    other.CrewAssigned.NullSafeSequenceEqualIgnoreOrder(CrewAssigned));
            }
            return false;
        }

        /// <summary>
        /// Hand picked prime numbers provide a pretty hash code without colliding too often.
        /// </summary>
        public override int GetHashCode() {
            // CrewAssigned is not hashed, which stays consistent with Equals because equal events
            // still hash the same.
            return RoundsAlive +
                Progress.GetHashCode() * 11 +
                EventData.GetHashCode() * 17;
        }

        /// <summary>
        /// Right now, massless ship duel events live as both an event and
        /// crew member assignment slot, they don't need to be real.
        /// </summary>
        public int GetMaxSlots(ShipState state) {
            return EventData.CrewCapacity;
        }

        public bool IsRealSlot {
            get {
                // The event acts as a crew assignment target without being a physical slot on the
                // ship.
                return false;
            }
        }

        public void SortCrew(List<ShipCrewMember> crewMembers) {
            ShipCrewMember.SortCrewByUsefulRankInverted(crewMembers);
        }

        public string GetName(Gender gender) {
            return EventData.GetName(gender);
        }


        public SpriteKey GetSpriteIcon() {
            return EventData.GetSpriteIcon();
        }

        public bool TicksOnTurn(ShipDuelTurnKey turn)
        {
            return
                (EventData.Effects != null && EventData.Effects.Length > 0) &&
                (NextTickTime == turn);
        }

        public string GetTickString()
        {
            return GuiStringTable.Format(1505, IDisplayNameUtilities.GetName(this));
        }

        public struct ResolutionEvent : ShipState.IEvent, IIcon {

            public ResolutionEvent(ShipDuelEventInstance eventInstance) {
                EventInstance = eventInstance;
            }

            public readonly ShipDuelEventInstance EventInstance;

            public SpriteKey GetSpriteIcon()
            {
                return EventInstance.GetSpriteIcon();
            }

            public string GetTickString()
            {
                return GuiStringTable.Format(4053, IDisplayNameUtilities.GetName(EventInstance));
            }

            public bool TicksOnTurn(ShipDuelTurnKey turnKey)
            {
                // The resolution time is a projection, so this marker can move when crew
                // assignments change.
                return EventInstance.ExpectedResolutionTurn == turnKey;
            }
        }
    }
}
