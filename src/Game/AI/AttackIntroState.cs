using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// The wind-up of an attack: the owner faces the target, launches the attack and plays the
	/// attack animation; the animation timer runs (not while the animation loops) until the
	/// attack's hit time, when the attack lands and the state finishes.
	/// </summary>
	public class AttackIntroState : AttackBaseState
	{
		protected bool m_hasAttackAnimStarted;
		protected bool m_reachedHitFrame;
		private float m_animationTimer;
		private float m_hitTime;

		/// <summary>
		/// The params of the behaviour running this state.
		/// </summary>
		public AIParams Params
		{
			get { return ( ParentBehavior != null ) ? ParentBehavior.AIParams : null; }
		}

		/// <summary>
		/// Time since the attack animation started, not counting loops.
		/// </summary>
		public float AnimationTimer { get { return m_animationTimer; } }

		public override void Reset()
		{
			m_hasAttackAnimStarted = false;
			m_reachedHitFrame = false;
			m_animationTimer = 0f;
			m_hitTime = 0f;
			base.Reset();
		}

		/// <summary>
		/// Time left until the hit; zero once it landed.
		/// </summary>
		public float GetRemainingTime()
		{
			if ( m_reachedHitFrame )
				return 0f;
			return Mathf.Max( 0f, m_hitTime - m_animationTimer );
		}

		/// <summary>
		/// How far the wind-up is, from 0 to 1.
		/// </summary>
		public float GetNormalizedProgress()
		{
			if ( m_reachedHitFrame || m_hitTime <= 0f )
				return m_hasAttackAnimStarted ? 1f : 0f;
			return Mathf.Clamp01( m_animationTimer / m_hitTime );
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			if ( m_aiController == null )
				m_aiController = Owner.GetComponent<AIController>();
			m_animationController = Owner.GetComponent<AnimationController>();
			m_actionParams = ParentBehavior.AIParams as ActionParams;

			m_attack = GetAttack();
			if ( m_attack == null )
			{
				m_isStateFinished = true;
				return;
			}
			if ( m_actionParams != null )
			{
				m_actionParams.CurrentAttack = m_attack;
				if ( m_actionParams.CurrentAction != null )
					m_actionParams.CurrentAction.IsMidAction = true;
			}

			GameObject target = ( m_actionParams != null ) ? m_actionParams.GetTargetObject() : null;
			if ( m_aiController != null && target != null )
			{
				m_aiController.CurrentTarget = target;
				m_aiController.FaceTarget( target );
			}

			PlayCastAudio();
			PlayAttackAnimation();
		}

		public override void Update()
		{
			base.Update();
			if ( m_isStateFinished || !m_hasAttackAnimStarted || m_reachedHitFrame )
				return;

			if ( m_animationController == null || !m_animationController.Loop )
				m_animationTimer += Time.deltaTime;

			if ( m_animationTimer >= m_hitTime )
			{
				AttackHitFrame();
			}
		}

		/// <summary>
		/// The attack lands: it hits its target, the action is done and the state finishes. A
		/// part of a full attack that does not trigger recovery leaves the owner free to go on.
		/// </summary>
		protected virtual void AttackHitFrame()
		{
			m_reachedHitFrame = true;
			if ( m_attack != null )
			{
				m_attack.HitFrame();
				if ( !TriggersRecovery() )
				{
					CharacterStats stats = Owner.GetComponent<CharacterStats>();
					if ( stats != null )
						stats.RecoveryTimer = 0f;
				}
			}
			if ( m_actionParams != null && m_actionParams.CurrentAction != null )
			{
				m_actionParams.CurrentAction.IsActionFinished = true;
				if ( m_aiController != null )
					m_aiController.RecordActionUse( m_actionParams.CurrentAction );
			}
			m_isStateFinished = true;
		}

		protected virtual bool TriggersRecovery()
		{
			return true;
		}

		/// <summary>
		/// A weapon attack has no cast sound; casts play their vocalisation here.
		/// </summary>
		protected virtual void PlayCastAudio()
		{
		}

		/// <summary>
		/// Launches the attack at the action's target and starts the animation timer.
		/// </summary>
		protected virtual void PlayAttackAnimation()
		{
			if ( m_attack == null )
				return;
			GameObject target = ( m_actionParams != null ) ? m_actionParams.GetTargetObject() : null;
			if ( target != null )
				m_attack.Launch( target );
			else if ( m_actionParams != null )
				m_attack.Launch( m_actionParams.GetPosition() );
			m_animationTimer = 0f;
			m_hitTime = m_attack.GetAnimationHitTime();
			m_hasAttackAnimStarted = true;
		}

		/// <summary>
		/// The attack of the action being carried out.
		/// </summary>
		protected virtual AttackBase GetAttack()
		{
			if ( m_actionParams == null )
				return null;
			if ( m_actionParams.CurrentAction != null && m_actionParams.CurrentAction.GetAttack() != null )
				return m_actionParams.CurrentAction.GetAttack();
			return m_actionParams.CurrentAttack;
		}

		public override void OnExit()
		{
			if ( !m_reachedHitFrame && m_actionParams != null && m_actionParams.CurrentAction != null )
				m_actionParams.CurrentAction.IsMidAction = false;
			base.OnExit();
		}
	}
}
