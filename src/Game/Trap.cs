using System;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A trap placed in the world, by the level or by a character's ability. It can be spotted
	/// (with a Detectable) and disarmed by a character whose mechanics skill meets its disarm
	/// difficulty. Traps with a self-destruct time remove themselves when it runs out.
	/// </summary>
	public class Trap : Usable, IDisplayName
	{
		public static readonly List<Trap> ActiveTraps = new List<Trap>();

		public DatabaseString DisplayName = new DatabaseString(StringTableType.Items);

		[Tooltip("The power level of the trap's abilities.")]
		public int Level = 1;

		[Tooltip("Walls of one caster replace each other.")]
		public bool IsWallTrap;

		[Tooltip("The mechanics skill needed to disarm the trap.")]
		public int DisarmDifficulty = 1;

		public float InteractionRadius = 2f;

		/// <summary>
		/// The character that placed the trap, or null for a trap of the level.
		/// </summary>
		[NonSerialized]
		public GameObject Owner;

		/// <summary>
		/// The container or door the trap is set on, which is used in its place; or null.
		/// </summary>
		[NonSerialized]
		public Usable OCLOwner;

		[NonSerialized]
		private float m_selfDestructTimer = -1f;

		public override float UsableRadius
		{
			get { return InteractionRadius; }
		}

		public override float ArrivalRadius
		{
			get { return InteractionRadius; }
		}

		public string GetName(Gender gender)
		{
			return DisplayName.GetText(gender);
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			if (!ActiveTraps.Contains(this))
			{
				ActiveTraps.Add(this);
			}
		}

		protected override void OnyxDisable()
		{
			ActiveTraps.Remove(this);
			base.OnyxDisable();
		}

		/// <summary>
		/// The trap removes itself after the delay in seconds (0: at once).
		/// </summary>
		public void SetSelfDestruct(float delay)
		{
			m_selfDestructTimer = Mathf.Max(0f, delay);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (m_selfDestructTimer >= 0f)
			{
				m_selfDestructTimer -= Time.deltaTime;
				if (m_selfDestructTimer <= 0f)
				{
					m_selfDestructTimer = -1f;
					ResourceManager.DestroyGameObject(gameObject);
				}
			}
		}

		/// <summary>
		/// Disarms the trap when the user's mechanics skill meets the disarm difficulty.
		/// </summary>
		public override bool Use(GameObject user)
		{
			CharacterStats stats = user != null ? user.GetComponent<CharacterStats>() : null;
			if (stats == null || stats.CalculateSkill(SkillManager.MechanicsSkill) < DisarmDifficulty)
			{
				return false;
			}
			if (!base.Use(user))
			{
				return false;
			}
			ResourceManager.DestroyGameObject(gameObject);
			return true;
		}
	}
}
