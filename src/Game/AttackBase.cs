using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One attack made by one owner, built from its AttackBaseGameData. Its life runs Launch (or
	/// ResolveImmediately), Enter, the hit frame, the impact on its target, any bounces, Complete
	/// and Exit; subclasses hook in through EnterImpl, HitFrameImpl, ImpactImpl, InterruptImpl,
	/// CompleteImpl and CleanUp.
	/// </summary>
	[Serializable]
	public class AttackBase : OnyxObject, IStatusEffectOrigin, IDisplayName, IStatusEffectOriginLite
	{
		public static readonly new Guid TypeID = new Guid( "0b0f3c1e-5a64-4f35-9d8e-2c6b1f4a7d20" );
		public new const int SaveVersion = 1;

		/// <summary>
		/// How far to each side of its line a beam reaches.
		/// </summary>
		public const float BeamHalfWidth = 0.5f;

		public enum State
		{
			Idle,
			Entered,
			HitFrame,
			Impact,
			Completed,

			/// <summary>
			/// A clone that lives on with its projectile after the attack that fired it completes.
			/// </summary>
			Independent,
		}

		[NonSerialized] private int m_loadVersion;

		private GameObject m_owner;
		private GameObject m_targetObject;
		private Vector3 m_targetLocation;
		private GameObject m_currentTarget;
		private AttackBase m_attackOnImpact;
		private float m_durationOverride;
		private Dictionary<int, GameObject> m_animEventVFX = new Dictionary<int, GameObject>();

		protected CharacterStats m_ownerStats;
		protected Health m_ownerHealth;
		protected int m_bounceCount;
		protected List<GameObject> m_targetCache = new List<GameObject>();

		#region Properties

		public AttackBaseGameData AttackData { get; set; }

		public GameObject Owner
		{
			get { return m_owner; }
			set
			{
				m_owner = value;
				m_ownerStats = value == null ? null : value.GetComponent<CharacterStats>();
				m_ownerHealth = value == null ? null : value.GetComponent<Health>();
			}
		}

		/// <summary>
		/// What made this attack: an ability, an item, another attack.
		/// </summary>
		public IStatusEffectOrigin Origin { get; set; }

		public GenericAbility AbilityOrigin
		{
			get { return IStatusEffectOriginUtility.GetOriginOfType<GenericAbility>( Origin ); }
		}

		public Equippable EquippableOrigin
		{
			get { return IStatusEffectOriginUtility.GetOriginOfType<Equippable>( Origin ); }
		}

		public Weapon WeaponOrigin
		{
			get { return IStatusEffectOriginUtility.GetOriginOfType<Weapon>( Origin ); }
		}

		/// <summary>
		/// The attack that launched this one (an AOE's random attack, an attack on impact).
		/// </summary>
		public AttackBase ParentAttack { get; set; }

		public GenericAbility TriggeringAbility { get; set; }

		public bool Empowered { get; set; }

		public bool ReflectedAttack { get; set; }

		public GameObject ReflectedOwner { get; set; }

		public bool CannotForceRangeMiss { get; set; }

		public bool IsDisengagementAttack { get; set; }

		/// <summary>
		/// A plain weapon attack, not made for an ability or as a disengagement attack.
		/// </summary>
		public bool IsNormalAttack
		{
			get { return EquippableOrigin != null && AbilityOrigin == null && !IsDisengagementAttack; }
		}

		public State CurrentState { get; set; }

		public Transform OverrideLaunchTransform { get; set; }

		public TargetStyle CurrentTargetStyle { get; protected set; }

		public GameObject TargetObject
		{
			get { return m_targetObject; }
			set
			{
				m_targetObject = value;
				CurrentTargetStyle = TargetStyle.Object;
			}
		}

		/// <summary>
		/// The target object's position while aiming at an object. Setting it aims at the
		/// location.
		/// </summary>
		public Vector3 TargetLocation
		{
			get
			{
				if ( CurrentTargetStyle == TargetStyle.Object && m_targetObject != null )
				{
					return m_targetObject.transform.position;
				}
				return m_targetLocation;
			}
			set
			{
				m_targetLocation = value;
				CurrentTargetStyle = TargetStyle.Location;
			}
		}

		/// <summary>
		/// The object being hit right now (one of an AOE's targets, a bounce target), else the
		/// target object.
		/// </summary>
		public GameObject CurrentTarget
		{
			get { return m_currentTarget != null ? m_currentTarget : m_targetObject; }
		}

		public bool HasForcedTarget
		{
			get { return AttackData.HasForcedTarget; }
		}

		public GameObject ForcedTarget
		{
			get { return AttackData.GetForcedTarget( Owner ); }
		}

		public int BounceCount
		{
			get { return m_bounceCount; }
		}

		public AttackBase AttackOnImpact
		{
			get
			{
				if ( m_attackOnImpact == null && !DataObject.IsNullOrEmpty( AttackData.AttackOnImpact ) )
				{
					m_attackOnImpact = AttackManager.AllocateAttack( AttackData.AttackOnImpact, Owner );
					if ( m_attackOnImpact != null )
					{
						m_attackOnImpact.Origin = this;
						m_attackOnImpact.ParentAttack = this;
					}
				}
				return m_attackOnImpact;
			}
		}

		public virtual bool TargetDirectionOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Whether this attack is given up when its target is lost.
		/// </summary>
		public virtual bool DropsTarget
		{
			get { return false; }
		}

		public float PushDistance
		{
			get { return AttackData.PushDistance; }
		}

		public HitType InterruptsOn
		{
			get { return AttackData.InterruptsOn; }
		}

		public DefenseType DefendedBy
		{
			get { return AttackData.DefendedBy; }
		}

		public bool CanCrit
		{
			get { return AttackData.CanCrit; }
		}

		public bool CanGraze
		{
			get { return AttackData.CanGraze; }
		}

		public RecoveryTimeGameData RecoveryTime
		{
			get { return AttackData.RecoveryTime; }
		}

		public AttackVariationGameData AttackVariation
		{
			get { return AttackData.AttackVariation; }
		}

		public float TotalAttackDistance
		{
			get { return (float)AttackData.GetTotalAttackDistance( Owner, this ); }
		}

		public string DebugName
		{
			get { return AttackData == null ? "null" : AttackData.DebugName; }
		}

		#endregion

		public virtual void Initialize()
		{
			CurrentState = State.Idle;
			m_bounceCount = 0;
		}

		public virtual string GetAnalyticName()
		{
			return "attack_base";
		}

		#region Life cycle

		public void Launch( GameObject target )
		{
			TargetObject = target;
			Enter();
		}

		public void Launch( Vector3 location )
		{
			TargetLocation = location;
			Enter();
		}

		protected void Enter()
		{
			CurrentState = State.Entered;
			m_bounceCount = 0;
			if ( m_ownerStats != null )
			{
				m_ownerStats.TriggerWhenEntersAttack( CurrentTargetStyle == TargetStyle.Object ? TargetObject : null, this, TargetLocation );
			}
			EnterImpl();
		}

		protected virtual void EnterImpl()
		{
		}

		/// <summary>
		/// The animation reached the frame where the attack lands.
		/// </summary>
		public void HitFrame()
		{
			CurrentState = State.HitFrame;
			HitFrameImpl();
		}

		protected virtual void HitFrameImpl()
		{
			if ( m_ownerStats != null && TargetObject != null )
			{
				m_ownerStats.TriggerOnHitFrame( TargetObject, new DamageInfo( TargetObject, 0f, this ) );
			}
			Impact();
		}

		protected void Impact()
		{
			CurrentState = State.Impact;
			ImpactImpl();
		}

		/// <summary>
		/// Hits the target object, then bounces or completes.
		/// </summary>
		protected virtual void ImpactImpl()
		{
			if ( CurrentTargetStyle == TargetStyle.Object && TargetObject != null )
			{
				DamageInfo damage = HitTarget( TargetObject );
				if ( damage != null && damage.IsMiss )
				{
					PlayCriticalMiss();
				}
			}
			BounceOrDie();
		}

		/// <summary>
		/// Bounces to the nearest other valid target in range while bounces are left, otherwise
		/// completes.
		/// </summary>
		protected void BounceOrDie()
		{
			if ( m_bounceCount < AttackData.GetMaxBounces( this, Empowered, null ) )
			{
				GameObject next = FindBounceTarget();
				if ( next != null )
				{
					m_bounceCount++;
					Bounce( next );
					return;
				}
			}
			CompleteAttack();
		}

		protected virtual void Bounce( GameObject newTarget )
		{
			TargetObject = newTarget;
			Impact();
		}

		private GameObject FindBounceTarget()
		{
			GameObject from = CurrentTarget;
			if ( from == null )
			{
				return null;
			}
			float range = TotalAttackDistance;
			GameObject best = null;
			float bestDistance = float.MaxValue;
			foreach ( Health health in UnityEngine.Object.FindObjectsOfType<Health>() )
			{
				GameObject candidate = health.gameObject;
				if ( candidate == from || candidate == Owner || !IsValidTarget( candidate ) || !IsHostile( candidate ) )
				{
					continue;
				}
				float distance = Vector3.Distance( from.transform.position, candidate.transform.position );
				if ( distance <= range && distance < bestDistance )
				{
					best = candidate;
					bestDistance = distance;
				}
			}
			return best;
		}

		public void CompleteAttack()
		{
			CompleteImpl();
		}

		/// <summary>
		/// Puts the owner into recovery (for its own attacks only) and exits.
		/// </summary>
		protected virtual void CompleteImpl()
		{
			State previous = CurrentState;
			CurrentState = State.Completed;
			if ( previous != State.Independent && ParentAttack == null && !ReflectedAttack && m_ownerStats != null )
			{
				m_ownerStats.StartRecovery( this, (float)AttackData.GetRecoveryDuration( this, Owner, WeaponOrigin != null ) );
			}
			Exit();
		}

		public void Interrupt()
		{
			InterruptImpl();
			Exit();
		}

		protected virtual void InterruptImpl()
		{
		}

		public void Exit()
		{
			CleanUp();
			CurrentState = State.Idle;
		}

		protected virtual void CleanUp()
		{
			ClearAllAnimEventVFX();
			m_currentTarget = null;
			m_targetCache.Clear();
		}

		public void Destroy()
		{
			if ( CurrentState != State.Idle )
			{
				Exit();
			}
			if ( m_attackOnImpact != null )
			{
				m_attackOnImpact.Destroy();
				m_attackOnImpact = null;
			}
		}

		/// <summary>
		/// Called when the attack misses its main target; the base attack shows nothing for it.
		/// </summary>
		protected virtual void PlayCriticalMiss()
		{
		}

		#endregion

		#region Resolving

		/// <summary>
		/// Hits the target now, with no animation and no projectile.
		/// </summary>
		public void ResolveImmediately( GameObject target )
		{
			TargetObject = target;
			Enter();
			Impact();
		}

		public void ResolveImmediately( Vector3 location )
		{
			TargetLocation = location;
			Enter();
			Impact();
		}

		public void CloneAndResolveImmediately( GameObject target )
		{
			AttackBase clone = Clone();
			clone.CurrentState = State.Independent;
			clone.ResolveImmediately( target );
		}

		public void CloneAndResolveImmediately( Vector3 location )
		{
			AttackBase clone = Clone();
			clone.CurrentState = State.Independent;
			clone.ResolveImmediately( location );
		}

		/// <summary>
		/// A new attack of the same class and data, with the same owner, origin and targets.
		/// </summary>
		public AttackBase Clone()
		{
			AttackBase clone = (AttackBase)Activator.CreateInstance( GetType() );
			clone.AttackData = AttackData;
			clone.Owner = Owner;
			clone.Origin = Origin;
			clone.ParentAttack = ParentAttack;
			clone.TriggeringAbility = TriggeringAbility;
			clone.Empowered = Empowered;
			clone.ReflectedAttack = ReflectedAttack;
			clone.ReflectedOwner = ReflectedOwner;
			clone.CannotForceRangeMiss = CannotForceRangeMiss;
			clone.IsDisengagementAttack = IsDisengagementAttack;
			clone.OverrideLaunchTransform = OverrideLaunchTransform;
			clone.m_durationOverride = m_durationOverride;
			clone.m_bounceCount = m_bounceCount;
			clone.m_targetObject = m_targetObject;
			clone.m_targetLocation = m_targetLocation;
			clone.CurrentTargetStyle = CurrentTargetStyle;
			clone.Initialize();
			return clone;
		}

		/// <summary>
		/// Readies an attack this one launches: same owner and empowerment, with this as parent.
		/// </summary>
		protected void InitChild( AttackBase child )
		{
			child.Owner = Owner;
			child.ParentAttack = this;
			child.Empowered = Empowered;
			child.TriggeringAbility = TriggeringAbility;
		}

		/// <summary>
		/// Rolls this attack against the target and applies the result: damage through the
		/// target's Health, the attack's status effects, push and interrupt. Returns null when the
		/// target can't be hit.
		/// </summary>
		public DamageInfo HitTarget( GameObject enemy )
		{
			if ( enemy == null || !IsValidTarget( enemy ) )
			{
				return null;
			}
			m_currentTarget = enemy;
			CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
			Health enemyHealth = enemy.GetComponent<Health>();

			float rolled = 0f;
			if ( AttackData.DoesDamage )
			{
				rolled = m_ownerStats != null ? AttackData.DamageData.RollDamage( m_ownerStats, this ) : AttackData.DamageData.Minimum;
			}
			DamageInfo damage = new DamageInfo( enemy, rolled, this );
			damage.Attacker = ReflectedAttack && ReflectedOwner != null ? ReflectedOwner : Owner;
			damage.DefendedBy = AttackData.DefendedBy;
			damage.AttackIsHostile = IsHostile( enemy );
			damage.TargetOriginalHealth = enemyHealth != null ? enemyHealth.CurrentHealth : 0f;
			damage.DamageBreakdown = null;
			RollHitType( damage, enemyStats );

			if ( m_ownerStats != null )
			{
				m_ownerStats.AdjustHitTypeOfOutgoingAttack( damage );
			}
			if ( enemyStats != null && damage.AttackIsHostile )
			{
				enemyStats.AdjustHitTypeOfIncomingAttack( damage );
			}
			// Hit rolled but not yet applied: a reflect on the target can turn it into a miss here.
			if ( enemyStats != null && !damage.IsMiss )
			{
				enemyStats.NotifyPreIncomingAttackRollCalculated( new CombatEventArgs( damage, damage.Attacker, enemy ) );
			}

			if ( damage.IsCriticalHit && m_ownerStats != null )
			{
				damage.DamageAmount = m_ownerStats.AdjustCriticalDamage( damage.DamageAmount, enemy, this );
			}
			else
			{
				damage.ApplyHitTypeDamageMultiplier( null );
			}

			if ( m_ownerStats != null )
			{
				m_ownerStats.AdjustDamageDealt( enemy, damage );
				if ( damage.IsMiss )
				{
					m_ownerStats.TriggerWhenMiss( enemy, damage );
				}
				else
				{
					m_ownerStats.TriggerWhenHits( enemy, damage );
				}
			}

			if ( !damage.IsMiss && enemyHealth != null && AttackData.DoesDamage )
			{
				enemyHealth.DoDamage( damage, this );
			}

			if ( !damage.IsMiss && !damage.NegateEffects )
			{
				ApplyStatusEffects( enemy, damage );
				if ( PushDistance != 0f )
				{
					PushEnemyHelper( enemy, Owner != null ? Owner.transform.position : TargetLocation, PushDistance, 0f );
				}
				if ( enemyStats != null && InterruptsOn != HitType.None && damage.HitType >= InterruptsOn )
				{
					enemyStats.Interrupt( damage, AttackData.InterruptType );
				}
			}
			return damage;
		}

		/// <summary>
		/// d100 plus accuracy minus the target's defense, against the attacker's minimum rolls (the
		/// combat settings): a miss under the roll to graze, a graze under the roll to hit, a crit
		/// from the roll to crit. An undefended attack hits.
		/// </summary>
		private void RollHitType( DamageInfo damage, CharacterStats enemyStats )
		{
			damage.HitType = HitType.Hit;
			if ( damage.DefendedBy != DefenseType.None && m_ownerStats != null && enemyStats != null )
			{
				int accuracy = m_ownerStats.CalculateAccuracy( this, enemyStats.gameObject );
				// Count stands for the weapon's own defense, which is deflection.
				DefenseType defendedBy = damage.DefendedBy == DefenseType.Count ? DefenseType.Deflect : damage.DefendedBy;
				int defense = enemyStats.CalculateDefense( defendedBy, this, Owner );
				int roll = m_ownerStats.GetAttackerToHitRollOverride( OEIRandom.Range( 1, 101 ) );
				damage.RememberAccuracy( accuracy, null );
				int result = roll + accuracy - defense;
				if ( result < m_ownerStats.MinimumRollToGraze )
				{
					damage.HitType = HitType.Miss;
				}
				else if ( result < m_ownerStats.MinimumRollToHit )
				{
					damage.HitType = CanGraze ? HitType.Graze : HitType.Miss;
				}
				else if ( result >= m_ownerStats.MinimumRollToCrit && CanCrit )
				{
					damage.HitType = HitType.Crit;
				}
			}
			damage.OriginalHitType = damage.HitType;
		}

		private void ApplyStatusEffects( GameObject enemy, DamageInfo damage )
		{
			StatusEffectManager manager = enemy.GetComponent<StatusEffectManager>();
			if ( manager == null )
			{
				return;
			}
			List<StatusEffectGameData> effects = AttackData.StatusEffects;
			if ( effects != null && effects.Count > 0 )
			{
				if ( AttackData.RandomizeStatusEffect )
				{
					manager.AddNewEffect( effects[OEIRandom.Range( 0, effects.Count )], this, Empowered );
				}
				else
				{
					for ( int i = 0; i < effects.Count; ++i )
					{
						manager.AddNewEffect( effects[i], this, Empowered );
					}
				}
			}
			GenericAbility ability = AbilityOrigin;
			if ( ability != null )
			{
				ability.ApplyAbilityModAttackStatusEffects( enemy, damage, new List<StatusEffectAddResult>() );
			}
		}

		/// <summary>
		/// Hits every valid target along the line from the source object to the target object.
		/// </summary>
		public void HandleBeam( GameObject source, GameObject target )
		{
			if ( source != null )
			{
				HandleBeam( source.transform.position, target, true );
			}
		}

		/// <summary>
		/// Hits every valid target along the line from start to the target object.
		/// </summary>
		public void HandleBeam( Vector3 start, GameObject target, bool hitTargets, TargetType validTargets = TargetType.None )
		{
			if ( target != null )
			{
				HandleBeam( start, target.transform.position, hitTargets, validTargets );
			}
		}

		/// <summary>
		/// Hits every valid target within BeamHalfWidth of the line from start to end. None as
		/// the target type means the attack's own.
		/// </summary>
		public void HandleBeam( Vector3 start, Vector3 end, bool hitTargets, TargetType validTargets )
		{
			if ( !hitTargets )
			{
				return;
			}
			if ( validTargets == TargetType.None )
			{
				validTargets = AttackData.GetAffectedTargetType( Owner );
			}
			m_targetCache.Clear();
			foreach ( Health health in UnityEngine.Object.FindObjectsOfType<Health>() )
			{
				GameObject candidate = health.gameObject;
				if ( candidate == Owner || !AttackData.IsValidTarget( candidate, Owner, AbilityOrigin, validTargets ) )
				{
					continue;
				}
				if ( DistanceToSegment2D( candidate.transform.position, start, end ) <= BeamHalfWidth )
				{
					m_targetCache.Add( candidate );
				}
			}
			List<GameObject> targets = new List<GameObject>( m_targetCache );
			for ( int i = 0; i < targets.Count; ++i )
			{
				if ( m_ownerStats != null )
				{
					m_ownerStats.TriggerWhenBeamHits( targets[i] );
				}
				HitTarget( targets[i] );
			}
		}

		private static float DistanceToSegment2D( Vector3 point, Vector3 start, Vector3 end )
		{
			Vector2 p = new Vector2( point.x, point.z );
			Vector2 a = new Vector2( start.x, start.z );
			Vector2 b = new Vector2( end.x, end.z );
			Vector2 ab = b - a;
			float lengthSquared = ab.sqrMagnitude;
			float t = lengthSquared > 0f ? Mathf.Clamp01( Vector2.Dot( p - a, ab ) / lengthSquared ) : 0f;
			return Vector2.Distance( p, a + ab * t );
		}

		#endregion

		#region Queries

		public bool IsValidTarget( GameObject target )
		{
			return AttackData.IsValidTarget( target, Owner, AbilityOrigin );
		}

		public bool IsHostile( GameObject target )
		{
			return AttackData.IsHostile( this, target );
		}

		public bool IsInRange( GameObject target )
		{
			return AttackData.IsInRange( Owner, target, this );
		}

		public bool HasKeyword( KeywordGameData keyword )
		{
			GenericAbility ability = AbilityOrigin;
			return AttackData.HasKeyword( keyword ) || ( ability != null && ability.HasKeyword( keyword ) );
		}

		public bool HasStatusEffect( StatusEffectType effectType )
		{
			return AttackData.HasStatusEffectOfType( effectType );
		}

		public AdjustedValue GetPenetrationRating( StatBreakdown breakdown = null )
		{
			return AttackData.CalculatePenetration( this, Owner, null, breakdown );
		}

		public int GetAccuracyBonus( GenericAbility ability, StatBreakdown breakdown = null )
		{
			return AttackData.GetAccuracyBonus( breakdown );
		}

		public void GetAllDefenses( CharacterStats attacker, GenericAbility ability, bool[] defenses, IList<int> accuracies )
		{
			AttackData.GetAllDefenses( attacker, ability, this, defenses, accuracies );
		}

		public float GetAnimationHitTime()
		{
			return (float)AttackData.GetBaseAnimationHitTime( this, Owner );
		}

		public float GetAnimationLoopTime()
		{
			return (float)AttackData.GetAnimationLoopTime( this, Owner );
		}

		public float GetAttackSpeedMultiplier()
		{
			return m_ownerStats != null ? (float)m_ownerStats.AdjustAttackSpeed( 1f, this ) : 1f;
		}

		public int GetOwnerRelatedPowerLevel()
		{
			return m_ownerStats != null ? m_ownerStats.GetRelatedPowerLevel( this, Empowered ) : 0;
		}

		/// <summary>
		/// An ability's duration override for the effects this attack applies.
		/// </summary>
		public void SetAbilityParamOverrides( float durationOverride )
		{
			m_durationOverride = durationOverride;
		}

		/// <summary>
		/// The transform a hit on the target aims at.
		/// </summary>
		protected Transform GetHitTransform( GameObject target )
		{
			return target.transform;
		}

		/// <summary>
		/// Console message color: hostile to the party in red, by the party in green.
		/// </summary>
		public static Color GetMessageColor( Faction attacker, Faction target )
		{
			if ( PartyManager.Instance != null )
			{
				if ( target != null && PartyManager.Instance.IsActivePartyMember( target.gameObject ) )
				{
					return Color.red;
				}
				if ( attacker != null && PartyManager.Instance.IsActivePartyMember( attacker.gameObject ) )
				{
					return Color.green;
				}
			}
			return Color.white;
		}

		/// <summary>
		/// Moves the target straight away from the source by the distance, on the ground plane.
		/// A negative distance pulls it in. The extra value is the speed of a push over time; the
		/// move here is immediate, so it is not used.
		/// </summary>
		public static void PushEnemyHelper( GameObject target, Vector3 sourcePosition, float distance, float extraValue )
		{
			if ( target == null || distance == 0f )
			{
				return;
			}
			Vector3 direction = target.transform.position - sourcePosition;
			direction.y = 0f;
			if ( direction.sqrMagnitude < float.Epsilon )
			{
				direction = target.transform.forward;
			}
			target.transform.position += direction.normalized * distance;
		}

		#endregion

		#region Animation event effects

		public void TriggerAnimEventVFX( int index )
		{
			AttackBaseVisualEffect[] effects = AttackData.VisualEffects;
			if ( effects == null || index < 0 || index >= effects.Length || Owner == null )
			{
				return;
			}
			ClearAnimEventVFX( index );
			AttackBaseVisualEffect effect = effects[index];
			m_animEventVFX[index] = GameUtilities.FireLoopingEffect( effect.VisualEffect, effect.AttachPoint, effect.AttachMode, AbilityOrigin,
				Owner.transform.position, 1.0f, Owner.transform.rotation, Owner, null );
		}

		public void ClearAnimEventVFX( int index )
		{
			GameObject effect;
			if ( m_animEventVFX.TryGetValue( index, out effect ) )
			{
				GameUtilities.EndVisualEffect( effect );
				m_animEventVFX.Remove( index );
			}
		}

		public void ClearAllAnimEventVFX()
		{
			foreach ( GameObject effect in m_animEventVFX.Values )
			{
				GameUtilities.EndVisualEffect( effect );
			}
			m_animEventVFX.Clear();
		}

		#endregion

		/// <summary>
		/// The name of the ability or item that makes the attack, else of the attack itself.
		/// </summary>
		public string GetName( Gender gender )
		{
			GenericAbility ability = AbilityOrigin;
			if ( ability != null )
			{
				return ability.GetName( gender );
			}
			Equippable equippable = EquippableOrigin;
			if ( equippable != null )
			{
				return equippable.GetName( gender );
			}
			return AttackData.GetName( gender );
		}

		#region IStatusEffectOrigin

		public IStatusEffectOrigin GetOrigin()
		{
			return Origin;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
			return Owner;
		}

		public float GetStatusEffectDurationOverride()
		{
			if ( m_durationOverride > 0f )
			{
				return m_durationOverride;
			}
			return Origin != null ? Origin.GetStatusEffectDurationOverride() : 0f;
		}

		public void OnEffectClear( StatusEffectInstance statusEffect )
		{
			if ( Origin != null )
			{
				Origin.OnEffectClear( statusEffect );
			}
		}

		public bool HasAdditionalStatusEffectKeyword( KeywordGameData keyword )
		{
			return Origin != null && Origin.HasAdditionalStatusEffectKeyword( keyword );
		}

		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			if ( Origin != null )
			{
				return Origin.GetAdditionalStatusEffectKeywords();
			}
			return new KeywordGameData[0];
		}

		public FormattableTarget GetSelfTarget()
		{
			return AttackData.GetSelfTarget();
		}

		public SpriteKey GetSpriteIcon()
		{
			return Origin != null ? Origin.GetSpriteIcon() : default( SpriteKey );
		}

		#endregion

		#region Save/Load

		public override Guid GetTypeID()
		{
			return TypeID;
		}

		public override int GetSaveVersion()
		{
			return SaveVersion;
		}

		/// <summary>
		/// Writes the base class's version first, then its data, then this class's data.
		/// </summary>
		public override void Save( BinaryWriter writer )
		{
			PersistentUtils.WriteInt( writer, base.GetSaveVersion() );
			base.Save( writer );
			PersistentUtils.WriteGuid( writer, DataObject.IsNullOrEmpty( AttackData ) ? Guid.Empty : AttackData.ID );
			PersistentUtils.WriteBool( writer, Empowered );
			PersistentUtils.WriteBool( writer, IsDisengagementAttack );
			PersistentUtils.WriteInt( writer, m_bounceCount );
			PersistentUtils.WriteFloat( writer, m_durationOverride );
			PersistentUtils.WriteVector3( writer, m_targetLocation );
		}

		public override void SaveJson( StringBuilder writer )
		{
			base.SaveJson( writer );
			PersistentUtils.WriteJsonGuid( writer, "AttackData", DataObject.IsNullOrEmpty( AttackData ) ? Guid.Empty : AttackData.ID );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "Empowered", Empowered );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonBool( writer, "IsDisengagementAttack", IsDisengagementAttack );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonInt( writer, "BounceCount", m_bounceCount );
			PersistentUtils.WriteJsonComma( writer );
			PersistentUtils.WriteJsonFloat( writer, "DurationOverride", m_durationOverride );
		}

		public override void Load( BinaryReader reader, int version )
		{
			m_loadVersion = version;
			int baseVersion = PersistentUtils.ReadInt( reader );
			base.Load( reader, baseVersion );
			AttackData = ResourceManager.GetGameDataObject( PersistentUtils.ReadGuid( reader ) ) as AttackBaseGameData;
			if ( AttackData == null )
			{
				AttackData = AttackBaseGameData.Empty;
			}
			Empowered = PersistentUtils.ReadBool( reader );
			IsDisengagementAttack = PersistentUtils.ReadBool( reader );
			m_bounceCount = PersistentUtils.ReadInt( reader );
			m_durationOverride = PersistentUtils.ReadFloat( reader );
			m_targetLocation = PersistentUtils.ReadVector3( reader );
		}

		public override void LoadJson( JsonTextReader jsonReader )
		{
		}

		#endregion
	}
}
