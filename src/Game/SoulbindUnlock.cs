using System;
using UnityEngine;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// One step of the old component-based soulbind: the progress of a stat that unlocks it and
	/// the amount of it needed.
	/// </summary>
	[Serializable]
	public class SoulbindUnlock
	{
		[Tooltip("The stat whose progress unlocks this step.")]
		public SoulbindUnlockType StatType;

		[Tooltip("The progress needed to unlock this step.")]
		public float TargetValue;
	}
}
