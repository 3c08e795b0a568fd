using System.Collections.Generic;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The flying part of a ranged attack: it is fired from the launch point, flies at its speed
	/// toward the attack's target (following a moving target object), and on arrival resolves the
	/// attack there. A bounce fires it again from where it hit; a pulsed attack keeps it at the hit
	/// point, resolving once per pulse interval until the pulse duration ends.
	/// </summary>
	public class Projectile : OnyxBehavior
	{
		private static List<Projectile> s_activeProjectiles = new List<Projectile>();

		[SerializeField]
		private float m_speed = 20f;

		private AttackRanged m_attack = null;
		private int m_index = 0;
		private bool m_flying = false;
		private Vector3 m_direction = Vector3.forward;

		private bool m_pulsing = false;
		private float m_pulseEndTime = 0f;
		private float m_nextPulseTime = 0f;
		private Vector3 m_pulsePosition;

		private bool m_destroyed = false;

		/// <summary>
		/// The projectiles in flight or pulsing, in the order they were fired.
		/// </summary>
		public static List<Projectile> ActiveProjectiles
		{
			get { return s_activeProjectiles; }
		}

		public AttackRanged Attack
		{
			get { return m_attack; }
		}

		/// <summary>
		/// The projectile's place in its volley; 0 is the first.
		/// </summary>
		public int Index
		{
			get { return m_index; }
		}

		public GameObject Owner
		{
			get { return m_attack != null ? m_attack.Owner : null; }
		}

		public GenericAbility AbilityOrigin
		{
			get { return m_attack != null ? m_attack.AbilityOrigin : null; }
		}

		public float Speed
		{
			get { return m_speed; }
			set { m_speed = value; }
		}

		public bool IsPulsing
		{
			get { return m_pulsing; }
		}

		public void Initialize(AttackRanged attack, int index)
		{
			m_attack = attack;
			m_index = index;
			m_destroyed = false;
		}

		/// <summary>
		/// Launches the projectile from the position, facing the direction.
		/// </summary>
		public void Fire(Vector3 position, Vector3 direction)
		{
			transform.position = position;
			m_direction = direction.sqrMagnitude > 0f ? direction.normalized : Vector3.forward;
			transform.rotation = Quaternion.LookRotation(m_direction);
			m_flying = true;
			if (!s_activeProjectiles.Contains(this))
			{
				s_activeProjectiles.Add(this);
			}
			if (AbilityAudioManager.Instance != null)
			{
				AbilityAudioManager.Instance.PlayProjectileActivate(this);
			}
		}

		/// <summary>
		/// Fires the projectile again from the location it hit, toward the attack's new target.
		/// </summary>
		public void Refire(Vector3 fromLocation)
		{
			transform.position = fromLocation;
			m_flying = true;
			if (AbilityAudioManager.Instance != null)
			{
				AbilityAudioManager.Instance.PlayProjectileBounce(this);
			}
		}

		/// <summary>
		/// Holds the projectile at the hit position and resolves the attack there every pulse
		/// interval for the duration.
		/// </summary>
		public void SetPulse(float duration, Vector3 hitPosition)
		{
			m_flying = false;
			m_pulsing = true;
			m_pulsePosition = hitPosition;
			transform.position = hitPosition;
			m_pulseEndTime = Time.time + duration;
			m_nextPulseTime = Time.time + GetPulseInterval();
		}

		/// <summary>
		/// Ends the projectile: it leaves the active list, its sounds stop, its attack cleans up,
		/// and the object is destroyed (at once, or at the end of the frame).
		/// </summary>
		public void Destroy(bool immediate)
		{
			if (m_destroyed)
			{
				return;
			}
			m_destroyed = true;
			m_flying = false;
			m_pulsing = false;
			s_activeProjectiles.Remove(this);
			if (AbilityAudioManager.Instance != null)
			{
				AbilityAudioManager.Instance.PlayProjectileDeactivate(this);
			}
			if (m_attack != null)
			{
				m_attack.ProjectileCleanup();
			}
			if (immediate)
			{
				Object.DestroyImmediate(gameObject);
			}
			else
			{
				Object.Destroy(gameObject);
			}
		}

		protected override void OnyxDestroy()
		{
			s_activeProjectiles.Remove(this);
			base.OnyxDestroy();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_destroyed || m_attack == null)
			{
				return;
			}

			if (m_flying)
			{
				Vector3 destination = m_attack.TargetLocation;
				Vector3 toDestination = destination - transform.position;
				float step = m_speed * Time.deltaTime;
				if (toDestination.magnitude <= step)
				{
					transform.position = destination;
					m_flying = false;
					Arrive();
				}
				else
				{
					m_direction = toDestination.normalized;
					transform.position += m_direction * step;
					transform.rotation = Quaternion.LookRotation(m_direction);
				}
			}
			else if (m_pulsing)
			{
				if (Time.time >= m_pulseEndTime)
				{
					Destroy(false);
				}
				else if (Time.time >= m_nextPulseTime)
				{
					m_nextPulseTime += GetPulseInterval();
					m_attack.ResolveImmediately(m_pulsePosition);
				}
			}
		}

		/// <summary>
		/// The attack lands where the projectile is: on its target object, or at its location.
		/// The attack then bounces (firing the projectile again), starts a pulse, or completes
		/// (destroying the projectile).
		/// </summary>
		private void Arrive()
		{
			if (m_attack.CurrentTargetStyle == TargetStyle.Object && m_attack.TargetObject != null)
			{
				m_attack.ResolveImmediately(m_attack.TargetObject);
			}
			else
			{
				m_attack.ResolveImmediately(transform.position);
			}
		}

		private float GetPulseInterval()
		{
			AttackPulsedAOE pulsedAttack = m_attack as AttackPulsedAOE;
			float interval = pulsedAttack != null ? pulsedAttack.PulseIntervalRate : 0f;
			// A zero interval would resolve every frame.
			return interval > 0f ? interval : 1f;
		}
	}
}
