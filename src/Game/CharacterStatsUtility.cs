/*
 * Turns character data into gameplay numbers and display text. Most attribute multipliers and
 * bonuses scale with a score's distance from the global AttributeAverage, and all per-level and
 * attribute factors come from GlobalGameSettingsGameData.Instance, so that singleton must be
 * loaded before these helpers run. Race and background adjustments are resolved either from a
 * CharacterStats or from an enum through CustomGameDataLookup. Name formatting funnels through
 * Name(GameObject), which wraps names in <xg> tags; the styled overloads then optionally colorize
 * the name and wrap it in an instance link.
 */
namespace Game {
using System;
using UnityEngine;
using Game.UI;
using Game.GameData;
using Onyx;


	public static class CharacterStatsUtility
		{
		public static int GetAttributeAdjustmentFromRace(CharacterStats characterStats, Game.GameData.AttributeType attributeType)
		{
			Game.GameData.RaceGameData raceGameData =characterStats.RaceData;
			
			return CharacterStatsUtility.GetAttributeAdjustmentByRace(raceGameData, attributeType);
		}

		public static int GetAttributeAdjustmentFromRace(Game.GameData.Race race, Game.GameData.AttributeType attributeType)
		{
			Game.GameData.RaceGameData raceGameData = CustomGameDataLookup.GetRaceGameDataObject(race);

			return CharacterStatsUtility.GetAttributeAdjustmentByRace(raceGameData, attributeType);
		}

		/// <summary>
		/// Picks the race data field that matches the attribute; any attribute type without a case,
		/// such as a none value, yields 0. raceGameData is dereferenced without a check, so it must
		/// be non-null.
		/// </summary>
		private static int GetAttributeAdjustmentByRace(Game.GameData.RaceGameData raceGameData, Game.GameData.AttributeType attributeType)
		{
			int attributeAdjustment = 0;
			
			switch(attributeType)
			{
				case Game.GameData.AttributeType.Constitution:
					attributeAdjustment = raceGameData.Constitution;
					break;
				case Game.GameData.AttributeType.Dexterity:
					attributeAdjustment = raceGameData.Dexterity;
					break;
				case Game.GameData.AttributeType.Intellect:
					attributeAdjustment = raceGameData.Intellect;
					break;
				case Game.GameData.AttributeType.Might:
					attributeAdjustment = raceGameData.Might;
					break;
				case Game.GameData.AttributeType.Perception:
					attributeAdjustment = raceGameData.Perception;
					break;
				case Game.GameData.AttributeType.Resolve:
					attributeAdjustment = raceGameData.Resolve;
					break;
			}
			return attributeAdjustment;
		}

		public static int GetSkillAdjustmentByBackground(CharacterStats characterStats, GameData.SkillGameData skill)
		{
			Game.GameData.BackgroundGameData backgroundGameData = characterStats.Background;
			
			// The background data is used without a null check, so the character must have a
			// background assigned.
			return backgroundGameData.GetSkillBonus(skill);
		}
		public static int GetSkillAdjustmentByBackground(Game.GameData.Background background, Game.GameData.SkillGameData skill)
		{
			Game.GameData.BackgroundGameData backgroundGameData = CustomGameDataLookup.GetBackgroundGameDataObject(background);
			
			return backgroundGameData.GetSkillBonus(skill);
		}

		/// <summary>
		/// Level 1 and below give no bonus, and each level past 1 adds DefensePerLevel: level 5
		/// with DefensePerLevel 3 gives (5 - 1) * 3 = 12, and level 0 is clamped to 1 and gives 0.
		/// </summary>
		public static int GetDefenseBonusFromLevel(int level)
		{
			int clampedLevel;
			if (level < 1)
			{
				clampedLevel = 1;
			}
			else
			{
				clampedLevel = level;
			}
			int defensePerLevel =GlobalGameSettingsGameData.Instance.DefensePerLevel;
			
			return ((clampedLevel - 1) * (defensePerLevel));
		}
		
		public static int GetAccuracyBonusFromLevel(int level)
		{
			// Uses the same clamp as the defense bonus, written with Mathf.Max, so a level of 0 or
			// below counts as level 1 and yields 0.
			int max = Mathf.Max (level, 1);
			int accuracyPerLevel = GlobalGameSettingsGameData.Instance.AccuracyPerLevel;
			return ((max - 1) * (accuracyPerLevel));
		}

		/// <summary>
		/// Only non-party characters are scaled, and party members always get 1. The Unity truth
		/// test on GameState.Instance makes a missing or destroyed game state fall back to 1 too.
		/// PotD is checked first, so it wins if both difficulty flags are set.
		/// </summary>
		public static float GetDifficultyHealthMult(bool isPartyMember)
		{
			var healthMult = 1f;
			
			if(!isPartyMember && GameState.Instance)
			{
				if(GameState.Instance.IsDifficultyPotd)
				{
					return 1.25f;
				}
				else if(GameState.Instance.IsDifficultyStoryTime)
				{
					return 0.5f;
				}
			}
			
			return healthMult;
		}
		
		/// <summary>
		/// Deflect maps to Deflection and Reflex maps to Reflexes. Any defense type without a case
		/// returns IndexableStat.None.
		/// </summary>
		public static IndexableStat DefenseTypeAsStat(DefenseType type)
		{
			switch (type)
			{
			case Game.GameData.DefenseType.Deflect:
				return Game.GameData.IndexableStat.Deflection;
			case Game.GameData.DefenseType.Fortitude:
				return Game.GameData.IndexableStat.Fortitude;
			case Game.GameData.DefenseType.Reflex:
				return Game.GameData.IndexableStat.Reflexes;
			case Game.GameData.DefenseType.Will:
				return Game.GameData.IndexableStat.Will;
			default:
				return Game.GameData.IndexableStat.None;
			}
		}
		
		public static bool IsPlayableClass(CharacterClass characterClass)
		{
			return characterClass != CharacterClass.None;
		}

		/// <summary>
		/// The result is linear around the average. With AttributeAverage 10 and a multiplier of
		/// 0.05, constitution 14 gives 1 + 4 * 0.05 = 1.2, and constitution 6 gives 0.8.
		/// </summary>
		public static float GetStatHealthMultiplier(int constitution)
		{
			return 1.0f + (constitution - GlobalGameSettingsGameData.Instance.AttributeAverage)*GlobalGameSettingsGameData.Instance.AttributeHealthMultiplier;
		}
		
		/// <summary>
		/// Below-average stats give a negative bonus: with average 10 and adjustment 2, stat 8
		/// gives -4 and stat 12 gives 4.
		/// </summary>
		public static int GetStatDefenseTypeBonus(int stat)
		{
			return (stat - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeDefenseAdjustment;
		}
		
		/// <summary>
		/// Takes the raw might score. The Relative variant below takes the offset that has already
		/// been subtracted, so passing a raw score to it would overcount.
		/// </summary>
		public static float GetStatDamageHealMultiplier(int might)
		{
			return 1 + (might - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeDamageMultiplier;
		}
		
		public static float GetStatIncomingHostileEffectDurationMultiplier(int resolve)
		{
			return 1 + (resolve - GlobalGameSettingsGameData.Instance.AttributeAverage)*GlobalGameSettingsGameData.Instance.AttributeIncomingHostileEffectDuationMultiplier;
		}
		
		/// <summary>
		/// Uses the 'precomputed' might bonus.
		/// </summary>
		/// <returns>The stat damage multiplier.</returns>
		/// <param name="mightBonus">Might bonus.</param>
		public static float GetStatDamageHealMultiplierRelative(int mightBonus)
		{
			// mightBonus is the offset from AttributeAverage, so calling this with m -
			// AttributeAverage returns the same value as GetStatDamageHealMultiplier(m).
			return 1 + mightBonus * GlobalGameSettingsGameData.Instance.AttributeDamageMultiplier;
		}
		
		public static float GetStatAttackSpeedMultiplier(int dexterity)
		{
			return 1 + (dexterity - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeAttackSpeedMultiplier;
		}

		public static float GetStatEffectDurationMultiplier(int intellect)
		{
			return 1 + (intellect - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeDurationMultiplier;
		}

		/// <summary>
		/// Unlike the attribute multipliers, this is not centred on the average: skill 0 gives
		/// exactly 1, and each skill point adds IngestibleDurationMultiplier.
		/// </summary>
		public static float GetStatSurvivalDurationMultiplier(int skill)
		{
			return 1 + skill * GlobalGameSettingsGameData.Instance.IngestibleDurationMultiplier;
		}
		
		public static float GetStatEffectAreaMultiplier(int intellect)
		{
			return 1 + (intellect - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeAreaMultiplier;
		}
		
		public static int GetStatTrapAccuracyBonus(int skill)
		{
			// The factor is a fixed 3 per skill point rather than a global setting, so skill 4
			// gives 12.
			return skill * 3;
		}
		
		public static int GetStatBonusAccuracy(int perception)
		{
			return (perception - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeAccuracyAdjustment;
		}
		
		/// <summary>
		/// Uses the 'precomputed' perception bonus.
		/// </summary>
		/// <returns>The stat bonus accuracy relative.</returns>
		/// <param name="perceptionBonus">Perception bonus.</param>
		public static float GetStatBonusAccuracyRelative(int perceptionBonus)
		{
			// For perceptionBonus = p - AttributeAverage this equals GetStatBonusAccuracy(p), but
			// it is returned as a float.
			return (perceptionBonus) * GlobalGameSettingsGameData.Instance.AttributeAccuracyAdjustment;
		}
		
		public static int GetStatBonusDeflection(int stat)
		{
			return (stat - GlobalGameSettingsGameData.Instance.AttributeAverage) * GlobalGameSettingsGameData.Instance.AttributeDeflectionAdjustment;
		}
		
		/// <summary>
		///  Experience needed to reach the next level.
		/// </summary>
		public static int ExperienceNeededForNextLevel(int currentLevel)
		{
			// This is the cumulative total for level currentLevel + 1, not the remaining
			// difference, and equals ExperienceNeededForLevel(currentLevel + 1): level 2 gives 2 *
			// 3 * 500 = 3000.
			return currentLevel * (currentLevel + 1) * 500;
		}

		/// <summary>
		///  Total experience needed for specified level
		/// </summary>
		public static int ExperienceNeededForLevel(int level)
		{
			// Level 1 needs 0, level 2 needs 1000, level 3 needs 3000 and level 4 needs 6000.
			return (level - 1) * level * 500;
		}
		
		public static bool IsOffhandAttack(GameObject parent, AttackBase attack)
		{
			// The Equipment lookup is not checked, so parent must carry an Equipment component.
			Equipment equipment = parent.GetComponent<Equipment>();
			// The cast to object forces a plain reference comparison, so the result is true only
			// when attack is the same instance as the secondary attack.
			return (object) equipment.SecondaryAttack == attack;
		}
		
		/// <summary>
		/// Extension form. A null or destroyed MonoBehaviour logs an error and returns an empty
		/// string; otherwise the owning object's name is returned colored and linked.
		/// </summary>
		public static string NameColored(this MonoBehaviour obj)
		{
			if(obj)
			{
				return NameColored(obj.gameObject);
			}
			else
			{
				Debug.LogError("Tried to get name of null or destroyed Monobehaviour.");
				return string.Empty;
			}
		}
		
		public static string NameColored(this GameObject obj)
		{
			return Name(obj, NameStyle.Colored | NameStyle.Linked);
		}

		public static string Name(Component stat, NameStyle style)
		{
			if(stat)
			{
				return Name(stat.gameObject, style);
			}
			else
			{
				Debug.LogError("Tried to get name of null or destroyed Component.");
				return string.Empty;
			}
		}

		/// <summary>
		/// The base name comes from Name(GameObject). The Colored flag wraps it in the color from
		/// ConversationUtilities, and the Linked flag wraps it in an instance link keyed by the
		/// object's ID.
		/// </summary>
		public static string Name(GameObject obj, NameStyle style)
		{
			//Needed to get colored name of char

			string name = Name(obj);

		    if ((style & NameStyle.Colored) != 0)
			{
				name = TextTagging.ColorizeText(name, ConversationUtilities.GetColor(obj, 0f));
		    }

			// Linked takes precedence, so when both link flags are set the link is always created.
			if((style & NameStyle.Linked) != 0)
			{
				name = TextTagging.CreateLinkText(TextTagging.LinkProtocol.Instance, InstanceID.GetObjectID(obj).ToString(), name);
			}
			else if((style & NameStyle.LinkedTooltipOnly) != 0)
			{
				// Only create the link if there's a party member to display
				ShipCrewMember crewMember = Onyx.SingletonBehavior<ShipCrewManager>.Instance.GetShipCrewMemberForObject(obj);
				// LinkedTooltipOnly links only when ShipCrewManager has a crew member for this
				// object.
				if(crewMember != null)
				{
					name = TextTagging.CreateLinkText(TextTagging.LinkProtocol.Instance, InstanceID.GetObjectID(obj).ToString(), name);
				}
			}
			
			return name;
		}
		
		/// <summary>
		/// Mirrors the GameObject overload, but the text comes from Name(Guid), which can fall back
		/// to party member data. The crew check here looks the member up by instance ID.
		/// </summary>
		public static string Name(System.Guid id, NameStyle style)
		{
			string name = Name(id);
			
			if ((style & NameStyle.Colored) != 0)
			{
				GameObject obj = InstanceID.GetObjectByID(id);
				name = TextTagging.ColorizeText(name, ConversationUtilities.GetColor(obj, 0f));
			}

			if((style & NameStyle.Linked) != 0)
			{
				name = TextTagging.CreateLinkText(TextTagging.LinkProtocol.Instance, InstanceID.GetObjectID(id).ToString(), name);
			}
			else if((style & NameStyle.LinkedTooltipOnly) != 0)
			{
				// Only create the link if there's a party member to display
				ShipCrewMember crewMember = Onyx.SingletonBehavior<ShipCrewManager>.Instance.GetShipCrewMemberByInstanceId(id);
				if(crewMember != null)
				{
					name = TextTagging.CreateLinkText(TextTagging.LinkProtocol.Instance, InstanceID.GetObjectID(id).ToString(), name);
				}
			}
			
			return name;
		}
		
		public static string Name(IDisplayName obj)
		{
			if(obj.IsNotNullGeneric())
			{
				// Unlike Name(GameObject), an empty name is still wrapped in tags.
				return "<xg>" + obj.GetName() + "</xg>";
			}
			else
			{
				Debug.LogError("Tried to get name of null or destroyed IDisplayName.");
				return string.Empty;
			}
		}
		
		/// <summary>
		/// The name is taken from an IDisplayName component when one exists, and otherwise from the
		/// Unity object name. Every non-empty result is wrapped in &lt;xg&gt; tags.
		/// </summary>
		public static string Name(GameObject obj)
		{
			if(obj)
			{
				IDisplayName displayName = obj.GetComponent<IDisplayName>();
				if(displayName != null)
				{
					string name = displayName.GetName();
					
					// Some objects have display name components but
					// no names assigned. For example, the laundry chute
					if(string.IsNullOrEmpty(name))
						return string.Empty;

					return "<xg>" + name + "</xg>";
				}
				
				return "<xg>" + obj.name + "</xg>";
			}
			else
			{
				Debug.LogError("Tried to get name of null or destroyed GameObject.");
				return string.Empty;
			}
		}
		
		public static string Name(System.Guid obj)
		{
			string charName;
			if(TryGetName (obj, out charName))
			{
				return charName;
			}
			
			// Debug info.
			Debug.LogException(new InstanceNotFoundException(obj));
			// A failed lookup logs an exception carrying the ID but returns an empty string
			// instead of throwing.
			return string.Empty;
		}
		
		/// <summary>
		/// A live scene object is checked first, so its tagged name wins. Names from party member
		/// data are returned as stored, without &lt;xg&gt; tags.
		/// </summary>
		public static bool TryGetName(System.Guid obj, out string charName)
		{
			// First try to get the name from a game object.
			GameObject gameObject = InstanceID.GetObjectByID(obj);
			if(gameObject)
			{
				charName = CharacterStatsUtility.Name(gameObject);
				return true;
			}
			
			// Then try to get the name from a party member data.
			PartyMemberData partyMemberData = Onyx.SingletonBehavior<PartyManager>.Instance.GetPartyMemberData(obj);
			if(partyMemberData != null)
			{
				charName = partyMemberData.GetName();
				return true;
			}
			
			charName = string.Empty;
			return false;
		}
		
		public static Gender GetGender(CharacterStats stats)
		{
			if(stats)
			{
				return stats.Gender;
			}
			else
			{
				return Gender.Neuter;
			}
		}

		public static Gender GetGender(MonoBehaviour obj)
		{
			if(obj)
			{
				return GetGender(obj.gameObject);
			}
			else
			{
				return Gender.Neuter;
			}
		}

		/// <summary>
		/// A null or destroyed object, or one without CharacterStats, yields Neuter, which matches
		/// the other GetGender overloads.
		/// </summary>
		public static Gender GetGender(GameObject obj)
		{
			if(obj)
			{
				CharacterStats stats = obj.GetComponent<CharacterStats>();
				if(stats)
				{
					return stats.Gender;
				}
				else
				{
					return Gender.Neuter;
				}
			}
			else
			{
				return Gender.Neuter;
			}
		}

		/// <summary>
		/// Only these five subraces count as godlike; every other value returns false.
		/// </summary>
		public static bool IsSubraceGodlike(Subrace subrace)
		{
			switch(subrace)
			{
			case Subrace.Death_Godlike:
			case Subrace.Fire_Godlike:
			case Subrace.Nature_Godlike:
			case Subrace.Moon_Godlike:
			case Subrace.Avian_Godlike:
				return true;
			}

			return false;
		}
	}
}
