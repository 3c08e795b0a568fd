using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An object that opens, closes and locks (a chest, a cabinet). Using it opens it when closed
	/// and closes it when open; a locked one is unlocked by a user whose mechanics skill meets its
	/// lock difficulty; a sealed one cannot be opened at all. It also tells whether it belongs to
	/// someone and whether friendly characters may use it.
	/// </summary>
	public class OCL : UsableWithExposedRadius
	{
		public OCLState StartingState = OCLState.Closed;

		[Tooltip("The mechanics skill needed to unlock it.")]
		public int LockDifficulty = 1;

		[Tooltip("It cannot be opened or unlocked.")]
		public bool Sealed;

		[Tooltip("It belongs to someone: taking from it is stealing.")]
		public bool IsOwned;

		[Tooltip("Friendly characters may not use it.")]
		public bool ForbiddenToFriendly;

		[NonSerialized]
		private OCLState m_currentState;

		[NonSerialized]
		private bool m_stateSet;

		public OCLState CurrentState
		{
			get
			{
				if (!m_stateSet)
				{
					m_currentState = StartingState;
					m_stateSet = true;
				}
				return m_currentState;
			}
			set
			{
				m_currentState = value;
				m_stateSet = true;
			}
		}

		public override float UsableRadius { get { return UseRadius; } }

		public override float ArrivalRadius { get { return ArrivalDistance; } }

		public override bool Use(GameObject user)
		{
			if (Sealed)
			{
				return false;
			}
			if (CurrentState == OCLState.Locked && !Unlock(user))
			{
				return false;
			}
			base.Use(user);
			CurrentState = CurrentState == OCLState.Open ? OCLState.Closed : OCLState.Open;
			return true;
		}

		/// <summary>
		/// Unlocks it when the user's mechanics skill meets the lock difficulty.
		/// </summary>
		public bool Unlock(GameObject user)
		{
			CharacterStats stats = user != null ? user.GetComponent<CharacterStats>() : null;
			if (Sealed || stats == null || stats.CalculateSkill(SkillManager.MechanicsSkill) < LockDifficulty)
			{
				return false;
			}
			CurrentState = OCLState.Closed;
			return true;
		}
	}
}
