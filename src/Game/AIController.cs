using System;
using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.AI;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The brain of a character. It owns the behaviour stack (a default behaviour plus pushed and
	/// queued ones) and runs it every frame, keeps the current target, the decision trees used to
	/// choose combat actions and their cooldowns, the engagements and threats between characters,
	/// the summoned creatures, and the scripted or scheduled default behaviour.
	/// </summary>
	public class AIController : OnyxBehavior
	{
		#region Events

		public delegate void AttackingSameTargetAsAllyEvent( GameObject sender, bool isAttackingSameTargetAsAlly );
		public event AttackingSameTargetAsAllyEvent OnAttackingSameTargetAsAllyStateChange;

		#endregion

		/// <summary>
		/// The default range of a shout for help, in metres.
		/// </summary>
		public const float DefaultShoutRange = 10f;

		/// <summary>
		/// How long a character waits before it engages again after its threats were cancelled.
		/// </summary>
		public const float ReengagementDelay = 2f;

		/// <summary>
		/// How often a ranged or firearm preference is looked at again, in seconds.
		/// </summary>
		public const float PrimaryAttackReevaluationInterval = 3f;

		[SerializeField]
		private bool m_isPet = false;

		[SerializeField]
		private float m_shoutRange = DefaultShoutRange;

		[SerializeField]
		private WeaponPreferenceType m_weaponPreference = WeaponPreferenceType.UsePrimary;

		[NonSerialized]
		private AIBehaviorStack m_behaviorStack;

		private Mover m_mover;
		private Faction m_faction;
		private CharacterStats m_characterStats;
		private Health m_health;
		private Equipment m_equipment;
		private PartyMember m_partyMember;

		private GameObject m_currentTarget;
		private GameObject m_hatredTarget;
		private Faction m_highestDamageInflictor;
		private Dictionary<Faction, float> m_damageInflicted = new Dictionary<Faction, float>();
		private Health m_subscribedHealth;

		private List<AIDecisionTreeData> m_decisionTrees = new List<AIDecisionTreeData>();
		private Dictionary<Guid, ActionCooldown[]> m_cooldowns = new Dictionary<Guid, ActionCooldown[]>();
		private AutoAttackSettings m_autoAttackSettings = new AutoAttackSettings( true );

		private List<AIController> m_engagedBy = new List<AIController>();
		private List<AIController> m_engagedEnemies = new List<AIController>();
		private List<AIController> m_threatenedBy = new List<AIController>();
		private List<AIController> m_threatenedEnemies = new List<AIController>();
		private float m_reengagementTimer;

		private List<GameObject> m_summonedCreatureList = new List<GameObject>();
		private AISummonType m_summonType = AISummonType.None;
		private GameObject m_summoner;

		private ScriptedBehaviorType m_scriptedBehavior = ScriptedBehaviorType.None;
		private GameObject m_scriptedUseObject;
		private ScheduleGameDataReference m_scheduleReference = new ScheduleGameDataReference();
		private ScheduleInteractionObjects m_scheduleInteractionObjects = new ScheduleInteractionObjects();
		private AISchedule m_aiSchedule = new AISchedule();
		private TownieSchedule m_aiTownieSchedule;

		private ModalStack m_modalStack;
		private bool m_isAttackingSameTargetAsAlly;
		private Vector3 m_retreatPosition;
		private float m_primaryAttackReevaluationTimer;
		private HitReactType m_lastHitReact;

		#region Properties

		public AIBehaviorStack BehaviorStack
		{
			get
			{
				if ( m_behaviorStack == null )
				{
					m_behaviorStack = new AIBehaviorStack( gameObject );
				}
				return m_behaviorStack;
			}
		}

		public Mover Mover { get { return m_mover; } }
		public Faction Faction { get { return m_faction; } }
		public CharacterStats CharacterStats { get { return m_characterStats; } }
		public Health Health { get { return m_health; } }
		public Equipment Equipment { get { return m_equipment; } }
		public PartyMember PartyMember { get { return m_partyMember; } }

		/// <summary>
		/// The character this one attacks or acts on. Setting it also updates the attacking-same-
		/// target-as-an-ally state of this character and of its allies.
		/// </summary>
		public GameObject CurrentTarget
		{
			get { return m_currentTarget; }
			set
			{
				if ( m_currentTarget == value )
					return;
				m_currentTarget = value;
				if ( value != null )
				{
					m_hatredTarget = value;
				}
				UpdateAttackingSameTargetAsAlly();
			}
		}

		/// <summary>
		/// The last target this character chose; unlike CurrentTarget it is kept when the action
		/// ends.
		/// </summary>
		public GameObject HatredTarget
		{
			get { return m_hatredTarget; }
			set { m_hatredTarget = value; }
		}

		public Faction HighestDamageInflictor
		{
			get { return m_highestDamageInflictor; }
			set { m_highestDamageInflictor = value; }
		}

		public List<AIDecisionTreeData> DecisionTrees { get { return m_decisionTrees; } }

		/// <summary>
		/// The cooldowns of the action nodes, per decision tree ID; node IDs index the arrays.
		/// </summary>
		public Dictionary<Guid, ActionCooldown[]> Cooldowns { get { return m_cooldowns; } }

		public List<AIController> EngagedBy { get { return m_engagedBy; } }
		public List<AIController> EngagedEnemies { get { return m_engagedEnemies; } }
		public List<AIController> ThreatenedBy { get { return m_threatenedBy; } }
		public List<AIController> ThreatenedEnemies { get { return m_threatenedEnemies; } }

		public List<GameObject> SummonedCreatureList { get { return m_summonedCreatureList; } }

		public AISummonType SummonType
		{
			get { return m_summonType; }
			set { m_summonType = value; }
		}

		public GameObject Summoner
		{
			get { return m_summoner; }
			set { m_summoner = value; }
		}

		public ScriptedBehaviorType ScriptedBehavior
		{
			get { return m_scriptedBehavior; }
			set { m_scriptedBehavior = value; }
		}

		public GameObject ScriptedUseObject
		{
			get { return m_scriptedUseObject; }
			set { m_scriptedUseObject = value; }
		}

		public ScheduleGameDataReference ScheduleReference
		{
			get { return m_scheduleReference; }
			set { m_scheduleReference = value; }
		}

		public ScheduleInteractionObjects ScheduleInteractionObjects
		{
			get { return m_scheduleInteractionObjects; }
			set { m_scheduleInteractionObjects = value; }
		}

		public AISchedule AISchedule { get { return m_aiSchedule; } }

		public TownieSchedule AITownieSchedule
		{
			get { return m_aiTownieSchedule; }
			set { m_aiTownieSchedule = value; }
		}

		public ModalStack ModalStack
		{
			get
			{
				if ( m_modalStack == null )
				{
					m_modalStack = new ModalStack( this );
				}
				return m_modalStack;
			}
		}

		/// <summary>
		/// Set by the cast intro state while a spell is wound up.
		/// </summary>
		public bool InCastIntro { get; set; }

		public bool IsPet
		{
			get { return m_isPet; }
			set { m_isPet = value; }
		}

		public float ShoutRange
		{
			get { return m_shoutRange; }
			set { m_shoutRange = value; }
		}

		public WeaponPreferenceType WeaponPreference
		{
			get { return m_weaponPreference; }
			set { m_weaponPreference = value; }
		}

		/// <summary>
		/// Where a retreating character goes: the position it stood at when it first went into
		/// combat.
		/// </summary>
		public Vector3 RetreatPosition
		{
			get { return m_retreatPosition; }
			set { m_retreatPosition = value; }
		}

		public bool IsAttackingSameTargetAsAlly { get { return m_isAttackingSameTargetAsAlly; } }

		public bool IsTimeToReevaluatePrimaryAttack
		{
			get { return m_primaryAttackReevaluationTimer <= 0f; }
		}

		/// <summary>
		/// In combat while it runs a combat behaviour whose params say so, or while it is engaged
		/// or threatened.
		/// </summary>
		public bool IsInCombat
		{
			get
			{
				if ( IsFighting )
				{
					AIBehavior behavior = BehaviorStack.CurrentBehavior;
					return behavior.AIParams == null || behavior.AIParams.InCombat;
				}
				return m_engagedBy.Count > 0 || m_engagedEnemies.Count > 0 || m_threatenedBy.Count > 0 || m_threatenedEnemies.Count > 0;
			}
		}

		/// <summary>
		/// True while the running behaviour prepares, makes or casts an attack.
		/// </summary>
		public bool IsFighting
		{
			get
			{
				AIBehaviorType behaviorType = GetCurrentBehaviorType();
				return behaviorType == AIBehaviorType.PreparingToAct || behaviorType == AIBehaviorType.Attack || behaviorType == AIBehaviorType.Cast;
			}
		}

		#endregion

		#region Onyx Behavior

		public override void CacheComponents()
		{
			base.CacheComponents();
			m_mover = GetComponent<Mover>();
			m_faction = GetComponent<Faction>();
			m_characterStats = GetComponent<CharacterStats>();
			m_health = GetComponent<Health>();
			m_equipment = GetComponent<Equipment>();
			m_partyMember = GetComponent<PartyMember>();
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Components added after this one were not there when it woke; look again.
			CacheComponents();
			SubscribeToHealth();
			m_retreatPosition = transform.position;
			if ( BehaviorStack.DefaultBehavior == null )
			{
				ReInitializeDefaultBehavior();
			}
			if ( m_decisionTrees.Count == 0 && m_partyMember == null )
			{
				SetClassDecisionTrees();
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			if ( m_reengagementTimer > 0f )
				m_reengagementTimer -= Time.deltaTime;
			if ( m_primaryAttackReevaluationTimer > 0f )
				m_primaryAttackReevaluationTimer -= Time.deltaTime;
			else
				m_primaryAttackReevaluationTimer = PrimaryAttackReevaluationInterval;

			if ( m_modalStack != null )
				m_modalStack.Update();

			NoticeHostiles();

			BehaviorStack.Update( GameState.Paused );
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			SubscribeToHealth();
		}

		private void SubscribeToHealth()
		{
			if ( m_health != null && m_subscribedHealth != m_health )
			{
				m_health.OnDamaged += HandleDamaged;
				m_subscribedHealth = m_health;
			}
		}

		protected override void OnyxDisable()
		{
			if ( m_subscribedHealth != null )
			{
				m_subscribedHealth.OnDamaged -= HandleDamaged;
				m_subscribedHealth = null;
			}
			CancelAllEngagements();
			CancelAllThreats();
			base.OnyxDisable();
		}

		protected override void OnyxDestroy()
		{
			if ( m_behaviorStack != null )
			{
				m_behaviorStack.ClearAllBehaviorsIncludingDefaultBehavior();
			}
			base.OnyxDestroy();
		}

		/// <summary>
		/// Adds up the damage each attacker has done; the one with the most is the highest damage
		/// inflictor.
		/// </summary>
		private void HandleDamaged( GameObject sender, CombatEventArgs args )
		{
			if ( args == null || args.Damage == null )
				return;
			Faction attacker = ComponentUtils.GetComponent<Faction>( args.Attacker );
			if ( attacker == null )
				return;
			float total;
			m_damageInflicted.TryGetValue( attacker, out total );
			total += args.Damage.FinalAdjustedDamage;
			m_damageInflicted[attacker] = total;

			float highest;
			if ( m_highestDamageInflictor == null || !m_damageInflicted.TryGetValue( m_highestDamageInflictor, out highest ) || total > highest )
				m_highestDamageInflictor = attacker;
		}

		/// <summary>
		/// A character outside the party that is not already preparing to act notices the nearest
		/// living hostile within its perception distance and turns to fight it.
		/// </summary>
		private void NoticeHostiles()
		{
			if ( m_partyMember != null || m_faction == null || m_characterStats == null || m_reengagementTimer > 0f )
				return;
			if ( ( m_health != null && m_health.IsDeadOrUnconscious ) || GetBehavior( AIBehaviorType.PreparingToAct ) != null )
				return;
			float nearestSq = m_characterStats.PerceptionDistance * m_characterStats.PerceptionDistance;
			Faction nearest = null;
			Faction[] factions = UnityEngine.Object.FindObjectsOfType<Faction>();
			for ( int i = 0; i < factions.Length; ++i )
			{
				Faction other = factions[i];
				if ( other == m_faction || !m_faction.IsHostile( other ) || ( other.Health != null && other.Health.IsDeadOrUnconscious ) )
					continue;
				float distanceSq = Onyx.Math.Distance2DSquared( transform.position, other.transform.position );
				if ( distanceSq <= nearestSq )
				{
					nearestSq = distanceSq;
					nearest = other;
				}
			}
			if ( nearest != null )
				BehaviorStack.PushBehavior( AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget( nearest ) );
		}

		#endregion

		#region Behaviors

		public AIBehaviorType GetCurrentBehaviorType()
		{
			return GetBehaviorType( BehaviorStack.CurrentBehavior );
		}

		public static AIBehaviorType GetBehaviorType( AIBehavior behavior )
		{
			if ( behavior == null || behavior.AIBehaviorData == null )
				return AIBehaviorType.None;
			AIBehaviorDataComponent component = behavior.AIBehaviorData.Component as AIBehaviorDataComponent;
			return ( component != null ) ? component.BehaviorType : AIBehaviorType.None;
		}

		/// <summary>
		/// The first behaviour of this type on the stack (top first), in the queue or as default.
		/// </summary>
		public AIBehavior GetBehavior( AIBehaviorType behaviorType )
		{
			return BehaviorStack.GetBehavior( b => GetBehaviorType( b ) == behaviorType );
		}

		/// <summary>
		/// Picks the default behaviour again from the scripted behaviour, the party, the schedule
		/// or idle, and drops whatever was running.
		/// </summary>
		public void ReInitializeDefaultBehavior()
		{
			AIBehavior defaultBehavior = null;
			if ( m_scriptedBehavior == ScriptedBehaviorType.UseScriptedObject && m_scriptedUseObject != null )
			{
				defaultBehavior = AIBehaviorManager.AllocateUseScriptedObjectBehavior( this, m_scriptedUseObject );
			}
			if ( defaultBehavior == null && m_partyMember != null )
			{
				AssignPartyMemberBehavior();
				return;
			}
			if ( defaultBehavior == null )
			{
				defaultBehavior = AIBehaviorManager.AllocateIdleBehavior();
			}

			BehaviorStack.PopAllBehaviors();
			BehaviorStack.SetDefaultBehavior( defaultBehavior );
		}

		/// <summary>
		/// Party members idle by default and take their combat trees from their auto attack
		/// settings.
		/// </summary>
		public void AssignPartyMemberBehavior()
		{
			BehaviorStack.PopAllBehaviors();
			BehaviorStack.SetDefaultBehavior( AIBehaviorManager.AllocateIdleBehavior() );
			AutoAttackSettings settings = GetAutoAttackSettings();
			if ( settings != null && settings.DecisionTrees != null )
			{
				SetDecisionTrees( settings.DecisionTrees );
			}
		}

		/// <summary>
		/// Pops every pushed and queued behaviour; a behaviour that is still winding down (an
		/// attack's follow-through) is told to prepare for exit and the others are removed.
		/// </summary>
		public void SafePopAllBehaviors()
		{
			AIBehavior current = BehaviorStack.CurrentBehavior;
			if ( current != null && !BehaviorStack.IsExecutingDefaultBehavior() && !current.IsReadyToExit() )
			{
				current.PrepareStateForExit();
			}
			BehaviorStack.PopAllBehaviors();
			CurrentTarget = null;
		}

		/// <summary>
		/// True while the running state is a movement state.
		/// </summary>
		public bool IsInMovingState()
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			return behavior != null && behavior.CurrentState is MoveState;
		}

		/// <summary>
		/// Standing characters block paths; moving ones steer around each other instead.
		/// </summary>
		public bool IsPathingObstacle()
		{
			if ( m_health != null && m_health.IsDeadOrUnconscious )
				return false;
			return !IsInMovingState();
		}

		public bool IsWaitingToMove()
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			return behavior != null && behavior.AIParams != null && behavior.AIParams.IsWaitingToMove;
		}

		public bool IsPathBlocked()
		{
			return GetCurrentBehaviorType() == AIBehaviorType.WaitForClearPath;
		}

		public bool IsPathBlockedBy( Mover obstacle )
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			WaitForClearPathParams waitParams = ( behavior != null ) ? behavior.AIParams as WaitForClearPathParams : null;
			if ( waitParams == null || obstacle == null )
				return false;
			return waitParams.Blocker == obstacle || waitParams.Obstacles.Contains( obstacle );
		}

		/// <summary>
		/// The object a follow behaviour follows: the target of the running behaviour's params.
		/// </summary>
		public GameObject GetFollowObject()
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			if ( behavior != null && behavior.AIParams != null )
				return behavior.AIParams.GetTargetObject();
			return null;
		}

		#endregion

		#region Actions

		/// <summary>
		/// The action of the running behaviour: the one being prepared or the one queued.
		/// </summary>
		public Game.AI.Action GetCurrentAction()
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			if ( behavior == null )
				return null;
			PreparingToActParams preparingToActParams = behavior.AIParams as PreparingToActParams;
			if ( preparingToActParams != null )
				return preparingToActParams.CurrentAction;
			ActionParams actionParams = behavior.AIParams as ActionParams;
			if ( actionParams != null )
				return actionParams.CurrentAction;
			return null;
		}

		public AttackBase GetCurrentAttack()
		{
			Game.AI.Action action = GetCurrentAction();
			if ( action != null )
				return action.GetAttack();
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			ActionParams actionParams = ( behavior != null ) ? behavior.AIParams as ActionParams : null;
			return ( actionParams != null ) ? actionParams.CurrentAttack : null;
		}

		public GenericAbility GetCurrentAbility()
		{
			CastAction castAction = GetCurrentAction() as CastAction;
			return ( castAction != null ) ? castAction.Ability : null;
		}

		/// <summary>
		/// The ability of a cast that is winding up in its intro state.
		/// </summary>
		public GenericAbility GetCurrentIntroStateAbility()
		{
			AIBehavior behavior = BehaviorStack.CurrentBehavior;
			CastIntroState castIntro = ( behavior != null ) ? behavior.CurrentState as CastIntroState : null;
			return ( castIntro != null ) ? castIntro.Ability : null;
		}

		/// <summary>
		/// True when a cast of this ability waits in the queue or is being prepared.
		/// </summary>
		public bool IsAbilityQueued( GenericAbility ability )
		{
			if ( ability == null )
				return false;
			if ( GetCurrentAbility() == ability )
				return true;
			List<AIBehavior> queued = BehaviorStack.QueuedBehaviors;
			for ( int i = 0; i < queued.Count; ++i )
			{
				ActionParams actionParams = queued[i].AIParams as ActionParams;
				CastAction castAction = ( actionParams != null ) ? actionParams.CurrentAction as CastAction : null;
				if ( castAction != null && castAction.Ability == ability )
					return true;
			}
			return ModalStack.IsAbilityQueued( ability );
		}

		/// <summary>
		/// Drops the running action. Returns true when there was one to drop.
		/// </summary>
		public bool CancelAndLoseCurrentAction()
		{
			AIBehaviorType behaviorType = GetCurrentBehaviorType();
			if ( behaviorType == AIBehaviorType.PreparingToAct || behaviorType == AIBehaviorType.Attack || behaviorType == AIBehaviorType.Cast || behaviorType == AIBehaviorType.QueuedAction )
			{
				BehaviorStack.PopCurrentBehavior();
				return true;
			}
			return false;
		}

		public void NotifyHitReact( HitReactType interruptType )
		{
			m_lastHitReact = interruptType;
		}

		public AttackBase GetPrimaryAttack()
		{
			return ( m_equipment != null ) ? m_equipment.PrimaryAttack : null;
		}

		public AttackBase GetSecondaryAttack()
		{
			return ( m_equipment != null ) ? m_equipment.SecondaryAttack : null;
		}

		/// <summary>
		/// The firearm of the first ranged weapon set, when the character has one.
		/// </summary>
		public AttackFirearm GetDesiredFirearmAttack()
		{
			AttackFirearm firearm = GetPrimaryAttack() as AttackFirearm;
			if ( firearm != null )
				return firearm;
			if ( m_equipment != null && m_equipment.CurrentItems != null )
			{
				AttackBase attack;
				if ( m_equipment.CurrentItems.GetFirstRangedWeaponSetIndex( out attack ) >= 0 )
					return attack as AttackFirearm;
			}
			return null;
		}

		/// <summary>
		/// Party members use their own settings; others keep settings of their own (for example
		/// while charmed).
		/// </summary>
		public AutoAttackSettings GetAutoAttackSettings()
		{
			if ( m_partyMember != null && m_partyMember.AutoAttackSettings != null )
				return m_partyMember.AutoAttackSettings;
			return m_autoAttackSettings;
		}

		public void SetDecisionTrees( AIDecisionTreeData[] decisionTrees )
		{
			m_decisionTrees.Clear();
			if ( decisionTrees != null )
			{
				for ( int i = 0; i < decisionTrees.Length; ++i )
				{
					if ( decisionTrees[i] != null )
						m_decisionTrees.Add( decisionTrees[i] );
				}
			}
			InitCooldowns();
		}

		/// <summary>
		/// Takes the default trees of the character's class progression table.
		/// </summary>
		public void SetClassDecisionTrees()
		{
			m_decisionTrees.Clear();
			AIDecisionTreeCollectionItem[] items = ( m_characterStats != null ) ? m_characterStats.GetDecisionTrees() : null;
			if ( items != null )
			{
				for ( int i = 0; i < items.Length; ++i )
				{
					AIDecisionTreeData data = ( items[i] != null && items[i].AIDecisionTree != null ) ? items[i].AIDecisionTree.Data : null;
					if ( data != null )
						m_decisionTrees.Add( data );
				}
			}
			InitCooldowns();
		}

		/// <summary>
		/// An action chosen by a decision tree node was carried out: the node's use is counted and
		/// its cooldown starts.
		/// </summary>
		public void RecordActionUse( Game.AI.Action action )
		{
			if ( action == null || action.NodeID < 0 )
				return;
			ActionCooldown[] cooldowns;
			if ( m_cooldowns.TryGetValue( action.DecisionTreeID, out cooldowns ) && action.NodeID < cooldowns.Length && cooldowns[action.NodeID] != null )
				cooldowns[action.NodeID].Use( action.Cooldown );
		}

		private void InitCooldowns()
		{
			for ( int i = 0; i < m_decisionTrees.Count; ++i )
			{
				AIDecisionTreeData tree = m_decisionTrees[i];
				if ( !m_cooldowns.ContainsKey( tree.ID ) )
				{
					int maxNodeID = 0;
					for ( int j = 0; j < tree.Nodes.Count; ++j )
						maxNodeID = Mathf.Max( maxNodeID, tree.Nodes[j].NodeID );
					ActionCooldown[] cooldowns = new ActionCooldown[maxNodeID + 1];
					for ( int j = 0; j < cooldowns.Length; ++j )
						cooldowns[j] = new ActionCooldown();
					m_cooldowns.Add( tree.ID, cooldowns );
				}
			}
		}

		/// <summary>
		/// Hands queued modal abilities of summons on to their summoner's auto attack choice.
		/// </summary>
		public void UpdateAutoAttackOfSummonedCreatures( bool enabled )
		{
			for ( int i = 0; i < m_summonedCreatureList.Count; ++i )
			{
				AIController summon = ComponentUtils.GetComponent<AIController>( m_summonedCreatureList[i] );
				if ( summon != null )
				{
					AutoAttackSettings settings = summon.GetAutoAttackSettings();
					settings.IsEnabled = enabled;
				}
			}
		}

		public void FaceTarget( GameObject target )
		{
			if ( target == null )
				return;
			Vector3 direction = target.transform.position - transform.position;
			direction.y = 0f;
			if ( direction.sqrMagnitude > 0.0001f )
				transform.rotation = Quaternion.LookRotation( direction.normalized );
		}

		/// <summary>
		/// Being kited: engaged enemies keep out of reach while hitting this character, so it is
		/// threatened by characters it neither engages nor is engaged by.
		/// </summary>
		public bool IsBeingKited()
		{
			for ( int i = 0; i < m_threatenedBy.Count; ++i )
			{
				AIController other = m_threatenedBy[i];
				if ( other != null && !m_engagedBy.Contains( other ) && !m_engagedEnemies.Contains( other ) && other.CurrentTarget == gameObject )
					return true;
			}
			return false;
		}

		#endregion

		#region Engagement and threats

		public bool IsEngaged()
		{
			return m_engagedBy.Count > 0;
		}

		public bool IsEngagedBy( AIController other )
		{
			return other != null && m_engagedBy.Contains( other );
		}

		public bool IsEngaging( AIController other )
		{
			return other != null && m_engagedEnemies.Contains( other );
		}

		public bool IsThreatenedBy( AIController other )
		{
			return other != null && m_threatenedBy.Contains( other );
		}

		public bool IsThreatening( AIController other )
		{
			return other != null && m_threatenedEnemies.Contains( other );
		}

		public void DisengageEnemy( AIController enemy )
		{
			if ( enemy == null || !m_engagedEnemies.Remove( enemy ) )
				return;
			enemy.m_engagedBy.Remove( this );
			if ( m_characterStats != null )
				m_characterStats.NotifyEngagementBreak( enemy );
			if ( enemy.m_characterStats != null )
				enemy.m_characterStats.NotifyEngagementByOtherBroken( this );
		}

		public void CancelAllEngagements()
		{
			for ( int i = m_engagedEnemies.Count - 1; i >= 0; --i )
				DisengageEnemy( m_engagedEnemies[i] );
			for ( int i = m_engagedBy.Count - 1; i >= 0; --i )
			{
				if ( m_engagedBy[i] != null )
					m_engagedBy[i].DisengageEnemy( this );
				else
					m_engagedBy.RemoveAt( i );
			}
		}

		public void RemoveThreat( AIController enemy )
		{
			if ( enemy == null || !m_threatenedEnemies.Remove( enemy ) )
				return;
			enemy.m_threatenedBy.Remove( this );
			if ( m_characterStats != null )
				m_characterStats.NotifyThreatBreak( enemy );
			if ( enemy.m_characterStats != null )
				enemy.m_characterStats.NotifyThreatenedByOtherBroken( this );
		}

		/// <summary>
		/// Drops the threats this character makes and the ones made against it.
		/// </summary>
		public void CancelAllThreats()
		{
			for ( int i = m_threatenedEnemies.Count - 1; i >= 0; --i )
				RemoveThreat( m_threatenedEnemies[i] );
			for ( int i = m_threatenedBy.Count - 1; i >= 0; --i )
			{
				if ( m_threatenedBy[i] != null )
					m_threatenedBy[i].RemoveThreat( this );
				else
					m_threatenedBy.RemoveAt( i );
			}
		}

		public void CancelAllThreatsAndDelayReengagement()
		{
			CancelAllThreats();
			CancelAllEngagements();
			m_reengagementTimer = ReengagementDelay;
		}

		public static void BreakAllThreats( GameObject obj, bool includeEngagements = true )
		{
			BreakAllThreats( ComponentUtils.GetComponent<AIController>( obj ), includeEngagements );
		}

		/// <summary>
		/// Breaks every threat (and with includeEngagements every engagement) of the character,
		/// for example when it is teleported away.
		/// </summary>
		public static void BreakAllThreats( AIController ai, bool includeEngagements = true )
		{
			if ( ai == null )
				return;
			ai.CancelAllThreats();
			if ( includeEngagements )
				ai.CancelAllEngagements();
		}

		#endregion

		#region Allies

		/// <summary>
		/// Calls the allies within range to help against the enemy: each idle ally that is not
		/// hostile to this character prepares to act against it.
		/// </summary>
		public void ShoutToAllies( GameObject enemy, float range, bool includeParty, bool forceHelp, Vector3 position )
		{
			if ( m_faction == null || enemy == null )
				return;
			Faction[] factions = UnityEngine.Object.FindObjectsOfType<Faction>();
			float rangeSq = range * range;
			for ( int i = 0; i < factions.Length; ++i )
			{
				Faction ally = factions[i];
				if ( ally == m_faction || ally.AIController == null || ally.gameObject == enemy )
					continue;
				if ( !includeParty && ally.AIController.PartyMember != null )
					continue;
				if ( m_faction.IsHostile( ally ) || !ally.IsHostile( enemy ) )
					continue;
				if ( Onyx.Math.Distance2DSquared( ally.transform.position, position ) > rangeSq )
					continue;
				if ( !forceHelp && ally.AIController.IsFighting )
					continue;
				AIBehavior help = AIBehaviorManager.AllocatePreparingToActBehaviorWithHelpRequest( gameObject, false );
				if ( help != null )
					ally.AIController.BehaviorStack.PushBehavior( help, false );
			}
		}

		/// <summary>
		/// A noise makes the characters in its radius that are hostile to its source come and
		/// look: each idle one prepares to act against the source.
		/// </summary>
		public static void TriggerNoiseReaction( GameObject source, Vector3 position, NoiseLevelGameData noiseLevel, bool hostileOnly )
		{
			if ( source == null || noiseLevel == null )
				return;
			Faction sourceFaction = source.GetComponent<Faction>();
			float radiusSq = noiseLevel.Radius * noiseLevel.Radius;
			Faction[] factions = UnityEngine.Object.FindObjectsOfType<Faction>();
			for ( int i = 0; i < factions.Length; ++i )
			{
				Faction listener = factions[i];
				if ( listener.gameObject == source || listener.AIController == null || listener.AIController.PartyMember != null )
					continue;
				if ( hostileOnly && ( sourceFaction == null || !listener.IsHostile( sourceFaction ) ) )
					continue;
				if ( Onyx.Math.Distance2DSquared( listener.transform.position, position ) > radiusSq )
					continue;
				if ( listener.AIController.IsFighting )
					continue;
				AIBehavior behavior = AIBehaviorManager.AllocatePreparingToActBehaviorWithPreferredTarget( sourceFaction, false );
				if ( behavior != null )
					listener.AIController.BehaviorStack.PushBehavior( behavior, false );
			}
		}

		/// <summary>
		/// Checks whether an ally of this character has the same target and raises the event when
		/// that changes.
		/// </summary>
		private void UpdateAttackingSameTargetAsAlly()
		{
			bool sameTarget = false;
			if ( m_currentTarget != null && m_faction != null )
			{
				Faction[] factions = UnityEngine.Object.FindObjectsOfType<Faction>();
				for ( int i = 0; i < factions.Length && !sameTarget; ++i )
				{
					Faction other = factions[i];
					if ( other == m_faction || other.AIController == null || m_faction.IsHostile( other ) )
						continue;
					sameTarget = other.AIController.CurrentTarget == m_currentTarget;
				}
			}
			if ( sameTarget != m_isAttackingSameTargetAsAlly )
			{
				m_isAttackingSameTargetAsAlly = sameTarget;
				if ( OnAttackingSameTargetAsAllyStateChange != null )
					OnAttackingSameTargetAsAllyStateChange( gameObject, sameTarget );
			}
		}

		#endregion

		public override string ToString()
		{
			AIBehavior behavior = ( m_behaviorStack != null ) ? m_behaviorStack.CurrentBehavior : null;
			return name + ( ( behavior != null ) ? " (" + behavior.ToString() + ")" : string.Empty );
		}
	}
}
