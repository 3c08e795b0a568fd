using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Names the skills that game rules look up directly (stealth, survival, mechanics, sleight of
	/// hand, athletics), holds the stealth and sleight of hand settings, and works out the assist
	/// bonus the rest of the active party gives to one character's skill.
	/// </summary>
	public class SkillManager : SingletonBehavior<SkillManager>
	{
		[Serializable]
		public class StealthSettingsData
		{
			/// <summary>
			/// How far a moving character is heard, as a share of its hearing radius at rest.
			/// </summary>
			public float HearingMovementRatio = 1.5f;
		}

		/// <summary>
		/// The pickpocket difficulty and the detection difficulty of the items of one filter.
		/// </summary>
		[Serializable]
		public class SleightOfHandModifier
		{
			public ItemFilter Filter = ItemFilter.None;
			public int ItemModifier = 0;
			public int DetectionModifier = 0;
		}

		public SkillGameDataReference Stealth = new SkillGameDataReference();
		public SkillGameDataReference Survival = new SkillGameDataReference();
		public SkillGameDataReference Mechanics = new SkillGameDataReference();
		public SkillGameDataReference SleightOfHand = new SkillGameDataReference();
		public SkillGameDataReference Athletics = new SkillGameDataReference();

		public StealthSettingsData Stealthing = new StealthSettingsData();

		public SleightOfHandModifier[] SleightOfHandModifiers = new SleightOfHandModifier[0];

		/// <summary>
		/// Assist points that the first assist level costs; each further level costs this much more
		/// than the one before.
		/// </summary>
		public int AssistPointsPerLevel = 1;

		private static readonly StealthSettingsData s_defaultStealthSettings = new StealthSettingsData();

		public static StealthSettingsData StealthSettings
		{
			get { return Instance != null ? Instance.Stealthing : s_defaultStealthSettings; }
		}

		public static SkillGameData StealthSkill { get { return GetSkill(Instance != null ? Instance.Stealth : null); } }
		public static SkillGameData SurvivalSkill { get { return GetSkill(Instance != null ? Instance.Survival : null); } }
		public static SkillGameData MechanicsSkill { get { return GetSkill(Instance != null ? Instance.Mechanics : null); } }
		public static SkillGameData SleightOfHandSkill { get { return GetSkill(Instance != null ? Instance.SleightOfHand : null); } }
		public static SkillGameData AthleticsSkill { get { return GetSkill(Instance != null ? Instance.Athletics : null); } }

		private static SkillGameData GetSkill(SkillGameDataReference reference)
		{
			return DataReference.IsNullOrEmpty(reference) ? SkillGameData.Empty : reference.Data;
		}

		private static SleightOfHandModifier GetSleightOfHandModifier(ItemFilter filter)
		{
			if (Instance == null)
			{
				return null;
			}
			for (int i = 0; i < Instance.SleightOfHandModifiers.Length; i++)
			{
				SleightOfHandModifier modifier = Instance.SleightOfHandModifiers[i];
				if (modifier != null && (modifier.Filter & filter) != 0)
				{
					return modifier;
				}
			}
			return null;
		}

		/// <summary>
		/// How much harder the items of this filter are to pickpocket.
		/// </summary>
		public static int GetSleightOfHandItemModifier(ItemFilter filter)
		{
			SleightOfHandModifier modifier = GetSleightOfHandModifier(filter);
			return modifier != null ? modifier.ItemModifier : 0;
		}

		/// <summary>
		/// The sleight of hand needed to take an item of this filter without being seen.
		/// </summary>
		public static int GetSleightOfHandDetectionModifier(ItemFilter filter)
		{
			SleightOfHandModifier modifier = GetSleightOfHandModifier(filter);
			return modifier != null ? modifier.DetectionModifier : 0;
		}

		/// <summary>
		/// The bonus the other active party members give to the character's skill. Each of them adds
		/// assist points equal to its own skill level; the first assist level costs
		/// AssistPointsPerLevel points and each further level costs that much more than the last.
		/// leftoverAssistPoints are the points put towards the next level and pointsUntilNextLevel
		/// the points it still needs.
		/// </summary>
		public static int GetAssistValue(SkillGameData skill, CharacterStats stats, out int leftoverAssistPoints, out int pointsUntilNextLevel, StatBreakdown breakdown)
		{
			int assistPoints = 0;
			if (PartyManager.Instance != null && stats != null && skill != null)
			{
				List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
				for (int i = 0; i < members.Count; i++)
				{
					if (members[i] == null || members[i].gameObject == stats.gameObject)
					{
						continue;
					}
					CharacterStats memberStats = members[i].GetComponent<CharacterStats>();
					if (memberStats != null)
					{
						assistPoints += Mathf.Max(0, memberStats.CalculateSkill(skill));
					}
				}
			}

			int perLevel = Instance != null ? Mathf.Max(1, Instance.AssistPointsPerLevel) : 1;
			int bonus = 0;
			int levelCost = perLevel;
			while (assistPoints >= levelCost)
			{
				assistPoints -= levelCost;
				bonus++;
				levelCost += perLevel;
			}
			leftoverAssistPoints = assistPoints;
			pointsUntilNextLevel = levelCost - assistPoints;
			return bonus;
		}
	}
}
