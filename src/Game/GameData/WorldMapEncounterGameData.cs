using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A random encounter on the world map: its biome and the creatures it spawns.
	/// </summary>
	public class WorldMapEncounterGameData : GameDataObject, IAbilityTooltipContent
	{
		public const string DataTypeID = "23cef4f9-02d0-468c-ada2-89fbc9d87f2e";

		private static WorldMapEncounterGameData s_empty;

		public static WorldMapEncounterGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WorldMapEncounterGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WorldMapEncounterComponent WorldMapEncounterComponent { get; private set; }

		public string EncounterType { get { return WorldMapEncounterComponent.EncounterType; } }
		public EncounterBiomeGameData Biome { get { return WorldMapEncounterComponent.Biome; } }
		public Guid BiomeID { get { return WorldMapEncounterComponent.BiomeID; } }
		public WorldMapEncounterSpawn[] CreatureSpawns { get { return WorldMapEncounterComponent.CreatureSpawns; } }
		public bool IsHostile { get { return WorldMapEncounterComponent.IsHostile; } }
		public int Level { get { return WorldMapEncounterComponent.Level; } }

		/// <summary>
		/// How hard an encounter is for the party: the tier's icon on the map.
		/// </summary>
		public class DifficultyInfo
		{
			public string IconName { get; private set; }

			/// <summary>
			/// The most levels the encounter may stand above the party's average for this tier.
			/// </summary>
			public int MaxLevelsAboveParty { get; private set; }

			public DifficultyInfo(string iconName, int maxLevelsAboveParty)
			{
				IconName = iconName;
				MaxLevelsAboveParty = maxLevelsAboveParty;
			}
		}

		private static readonly DifficultyInfo[] s_difficultyTiers =
		{
			new DifficultyInfo("encounter_difficulty_easy", -2),
			new DifficultyInfo("encounter_difficulty_average", 1),
			new DifficultyInfo("encounter_difficulty_hard", 3),
			new DifficultyInfo("encounter_difficulty_deadly", int.MaxValue),
		};

		/// <summary>
		/// The difficulty tier of the encounter against the active party's average level; null
		/// for an encounter without a level or with no party to compare with.
		/// </summary>
		public DifficultyInfo GetDifficultyInfo()
		{
			if (Level <= 0 || PartyManager.Instance == null)
			{
				return null;
			}
			List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
			int total = 0;
			int count = 0;
			for (int i = 0; i < members.Count; i++)
			{
				CharacterStats stats = members[i] != null ? members[i].GetComponent<CharacterStats>() : null;
				if (stats != null)
				{
					total += stats.Level;
					count++;
				}
			}
			if (count == 0)
			{
				return null;
			}
			int levelsAbove = Level - Mathf.RoundToInt((float)total / count);
			for (int i = 0; i < s_difficultyTiers.Length; i++)
			{
				if (levelsAbove <= s_difficultyTiers[i].MaxLevelsAboveParty)
				{
					return s_difficultyTiers[i];
				}
			}
			return s_difficultyTiers[s_difficultyTiers.Length - 1];
		}

		public string GetName(Gender gender)
		{
			return WorldMapEncounterComponent.GetDisplayName(gender);
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return WorldMapEncounterComponent.Description >= 0 ? WorldMapEncounterComponent.GetDescription(Gender.Neuter) : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			return SpriteKey.Empty;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WorldMapEncounterComponent = GetComponent(typeof(WorldMapEncounterComponent)) as WorldMapEncounterComponent;
			if (WorldMapEncounterComponent == null)
			{
				WorldMapEncounterComponent = Game.GameData.WorldMapEncounterComponent.Empty;
			}
		}
	}
}
