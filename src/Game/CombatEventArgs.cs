/*
 * Packs a combat event's damage, attacker and victim, or the point hit when there is no victim
 * object, for the handlers that receive it.
 */
using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Carries the damage and the two sides of a combat event to its handlers.
	/// </summary>
	public class CombatEventArgs : EventArgs
	{
		/// <summary>
		/// Hides EventArgs.Empty with an instance whose attacker and victim are both null.
		/// </summary>
		public static readonly new CombatEventArgs Empty = new CombatEventArgs( null, null );

		public DamageInfo Damage;
		public GameObject Attacker;
		public GameObject Victim;
		public Vector3 VictimPosition;

		public CombatEventArgs( GameObject attacker, GameObject victim )
		{
			Attacker = attacker;
			Victim = victim;
		}

		/// <summary>
		/// Position form: Victim stays null, for events aimed at a point rather than at an object.
		/// </summary>
		public CombatEventArgs( GameObject attacker, Vector3 victimPosition )
		{
			Attacker = attacker;
			VictimPosition = victimPosition;
		}

		public CombatEventArgs( DamageInfo damage, GameObject attacker, GameObject victim )
		{
			Damage = damage;
			Attacker = attacker;
			Victim = victim;
		}

		public CombatEventArgs( DamageInfo damage, GameObject attacker, Vector3 victimPosition )
		{
			Damage = damage;
			Attacker = attacker;
			VictimPosition = victimPosition;
		}
	}
}
