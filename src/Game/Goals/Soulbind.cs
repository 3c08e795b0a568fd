using System;
using Game.GameData;
using UnityEngine;

namespace Game.Goals
{
	/// <summary>
	/// The soulbind of one equippable item (see SoulbindComponent). The item is bound to one class
	/// of one character; while bound, progress is made on its unlocks, and each unlock reached in
	/// order raises the item's stage. The unlock actions are counted from the current stage: action
	/// 0 is the next unlock to reach, 1 the one after it, and so on.
	/// </summary>
	public class Soulbind
	{
		private readonly Equippable m_equippable;
		private readonly SoulbindComponent m_gameData;
		private readonly float[] m_progress;
		private GameObject m_boundCharacter;
		private CharacterClass m_boundClass = CharacterClass.None;

		public Soulbind(Equippable equippable, SoulbindComponent gameData)
		{
			m_equippable = equippable;
			m_gameData = gameData;
			m_progress = new float[gameData.Unlocks.Length];
		}

		public Equippable Equippable
		{
			get { return m_equippable; }
		}

		public SoulbindComponent GameData
		{
			get { return m_gameData; }
		}

		public bool IsBound
		{
			get { return m_boundCharacter != null; }
		}

		public CharacterClass BoundClass
		{
			get { return m_boundClass; }
		}

		/// <summary>
		/// The number of unlocks reached, in order.
		/// </summary>
		public int Stage
		{
			get
			{
				int stage = 0;
				while (stage < m_progress.Length && m_progress[stage] >= m_gameData.Unlocks[stage].TargetValue)
				{
					stage++;
				}
				return stage;
			}
		}

		public string GetBoundCharacterName()
		{
			return IsBound ? CharacterStatsUtility.Name(m_boundCharacter) : string.Empty;
		}

		public bool CanBindClass(CharacterClass characterClass)
		{
			return m_gameData.BindableClasses.Count == 0 || m_gameData.BindableClasses.Contains(characterClass);
		}

		public void Bind(GameObject target, CharacterClassGameData classData)
		{
			m_boundCharacter = target;
			m_boundClass = classData.Type;
		}

		/// <summary>
		/// Frees the item to be bound to another character; the progress made is kept.
		/// </summary>
		public void Unbind()
		{
			m_boundCharacter = null;
			m_boundClass = CharacterClass.None;
		}

		/// <summary>
		/// Adds progress to the unlock at the index (of the item's unlock list); only counts while
		/// the item is bound.
		/// </summary>
		public void AddUnlockProgress(float value, int unlockIndex)
		{
			if (!IsBound || unlockIndex < 0 || unlockIndex >= m_progress.Length)
			{
				return;
			}
			m_progress[unlockIndex] = Math.Min(m_progress[unlockIndex] + value, m_gameData.Unlocks[unlockIndex].TargetValue);
		}

		/// <summary>
		/// The unlocks still to reach, from the current stage on.
		/// </summary>
		public int GetUnlockActionCount()
		{
			return m_progress.Length - Stage;
		}

		/// <summary>
		/// What the unlock action asks for: its override text, or the name of its stat.
		/// </summary>
		public string GetNextRequirementString(int action)
		{
			SoulbindStageUnlock unlock = m_gameData.Unlocks[Stage + action];
			if (unlock.OverrideRequirementString >= 0)
			{
				return unlock.GetOverrideRequirementString();
			}
			return GuiStringTable.GetEnumText("SoulbindUnlockType_", unlock.StatType);
		}

		/// <summary>
		/// The progress made on the next unlock to reach, when it counts the given stat type;
		/// 0 otherwise, or when every unlock is reached.
		/// </summary>
		public int GetStageProgress(SoulbindUnlockType type)
		{
			int stage = Stage;
			if (stage >= m_progress.Length || m_gameData.Unlocks[stage].StatType != type)
			{
				return 0;
			}
			return Mathf.FloorToInt(m_progress[stage]);
		}

		/// <summary>
		/// The unlock action's progress as "(done/needed)".
		/// </summary>
		public string GetProgressString(int action)
		{
			int index = Stage + action;
			return "(" + Mathf.FloorToInt(m_progress[index]) + "/" + Mathf.FloorToInt(m_gameData.Unlocks[index].TargetValue) + ")";
		}
	}
}
