using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Game
{
	public static class CustomAIBehaviorManager
	{
		public static List<CustomAIAbilityPackageGameData> AllPreDefinedAbilityPackages = new List<CustomAIAbilityPackageGameData>();
		public static List<CustomAIBehavior> CustomAIBehaviors = new List<CustomAIBehavior>();

		/// <summary>
		/// User behaviours live in a subfolder of the save-game path and are matched by this
		/// extension.
		/// </summary>
		public static string AISaveFolder = FileUtility.CombinePath(SaveLoadUtils.SaveGamePath, "CustomAIBehaviors");
		public static string CustomBehaviorFileExtention = ".customai";

		public static CustomAIBehavior[] GetValidBehaviorsForClass(CharacterClass characterClass)
		{
			List<CustomAIBehavior> returnValue = new List<CustomAIBehavior>();
			for (int i = 0; i < CustomAIBehaviors.Count; ++i)
			{
				if (CustomAIBehaviors[i].SupportedClasses.Contains(characterClass))
				{
					returnValue.Add(CustomAIBehaviors[i]);
				}
			}
			return returnValue.ToArray();
		}

		/// <summary>
		/// Classes are visited by descending level, so behaviours for the highest-level class come
		/// first; duplicates are added only once.
		/// </summary>
		public static CustomAIBehavior[] GetValidBehaviorsForCharacter(CharacterStats character)
		{
			List<CustomAIBehavior> returnValue = new List<CustomAIBehavior>();
			CharacterClass[] classes = character.GetClassesByLevelDescending().ToArray();

			for (int i = 0; i < classes.Length; ++i)
			{
				CustomAIBehavior[] supportedBehaviors = GetValidBehaviorsForClass(classes[i]);
				for (int j = 0; j < supportedBehaviors.Length; ++j)
				{
					if (!returnValue.Contains(supportedBehaviors[j]))
					{
						returnValue.Add(supportedBehaviors[j]);
					}
				}
			}

			return returnValue.ToArray();
		}

		public static CustomAIBehavior GetBehavior(Guid guid)
		{
			for (int i = 0; i < CustomAIBehaviors.Count; ++i)
			{
				if (CustomAIBehaviors[i].Guid == guid)
				{
					return CustomAIBehaviors[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first predefined package containing the ability, or null. Empty entries in a
		/// package are skipped.
		/// </summary>
		public static CustomAIAbilityPackageGameData GetAbilityPackage(GenericAbilityGameData ability)
		{
			for (int i = 0; i < AllPreDefinedAbilityPackages.Count; ++i)
			{
				CustomAIAbilityPackageGameData package = AllPreDefinedAbilityPackages[i];
				for (int j = 0; j < package.Abilities.Count; ++j)
				{
					GenericAbilityGameData curAbility = package.Abilities[j];
					if (!DataObject.IsNullOrEmpty(curAbility))
					{
						if (ability == curAbility)
						{
							return package;
						}
					}
				}
			}
			return null;
		}

		public static void RegenerateDecisionTrees()
		{
			for (int i = 0; i < CustomAIBehaviors.Count; ++i)
			{
				CustomAIBehaviors[i].GeneratedDecisionTree = CustomAIBehaviors[i].GenerateDecisionTree();
			}
		}

		/// <summary>
		/// Presets load first, then user files; every behaviour is validated before it is added,
		/// and trees are regenerated only once all are loaded. A bad entry is logged and skipped,
		/// so one broken file cannot stop the rest.
		/// </summary>
		public static void LoadAllCustomBehaviors()
		{
			//Load the Ability Packages
			ResourceManager.GetGameDataObjects(AllPreDefinedAbilityPackages);

			//Load the preset AI behaviors
			List<CustomAIDefinitionGameData> defaultBehaviors = new List<CustomAIDefinitionGameData>();
			ResourceManager.GetGameDataObjects(defaultBehaviors);

			for (int i = 0; i < defaultBehaviors.Count; ++i)
			{
				try
				{
					CustomAIBehavior behavior = new CustomAIBehavior(defaultBehaviors[i]);
					// Needed to ensure any deprecated items or abilities have a non-deprecated item/ability loaded
					//   and casted above. Also ensures spell lists are correct.
					behavior.ValidateBehavior();

					CustomAIBehaviors.Add(behavior);
				}
				catch (Exception e)
				{
					Debug.LogError("Failure to load Default Custom AI: " + defaultBehaviors[i].DebugName);
					Debug.LogException(e);
				}
			}

			//Then Load the custom AI behaviors
			if (Directory.Exists(AISaveFolder))
			{
				string[] files = Directory.GetFiles(AISaveFolder, "*" + CustomBehaviorFileExtention, SearchOption.AllDirectories);
				for (int i = 0; i < files.Length; ++i)
				{
					try
					{
						CustomAIBehavior behavior = LoadCustomAIBehaviorData(files[i]);
						if (behavior != null)
						{
							// Needed to ensure any deprecated items or abilities have a non-deprecated item/ability loaded
							//   and casted above. Also ensures spell lists are correct.
							behavior.ValidateBehavior();

							// The source path is kept so a later save can delete this file before
							// writing the renamed one.
							behavior.FileName = files[i];
							CustomAIBehaviors.Add(behavior);
						}
					}
					catch (Exception e)
					{
						Debug.LogError("Failure to load Custom AI: " + files[i]);
						
						Debug.LogException(e);
					}
				}
			}

			//Finally make sure each behavior is generated and ready to go.
			RegenerateDecisionTrees();
		}

		/// <summary>
		/// Only editable behaviours are written, so preset behaviours never reach disk.
		/// </summary>
		public static void SaveAllCustomBehaviors()
		{
			for (int i = 0; i < CustomAIBehaviors.Count; ++i)
			{
				if (CustomAIBehaviors[i].CanEdit)
				{
					SaveCustomAIBehaviorData(CustomAIBehaviors[i]);
				}
			}
		}

		public static void SaveCustomAIBehaviorData(CustomAIBehavior behavior)
		{
			if (!Directory.Exists(AISaveFolder))
			{
				Directory.CreateDirectory(AISaveFolder);
			}

			// The old file is deleted first because the name depends on the behaviour name and
			// classes, which may have changed.
			if (File.Exists(behavior.FileName))
			{
				File.Delete(behavior.FileName);
			}

			string filename = behavior.Name;
			// Invalid filename characters become underscores. The guid added below keeps
			// same-named behaviours from overwriting each other.
			filename = String.Join("_", filename.Split(Path.GetInvalidFileNameChars())) + " (";

			for (int i = 0; i < behavior.SupportedClasses.Count; ++i)
			{
				if (i > 0)
				{
					filename += " ";
				}
				filename += behavior.SupportedClasses[i].ToString();
			}

			filename += ") (" + behavior.Guid.ToString() + ")" + CustomBehaviorFileExtention;

			behavior.FileName = FileUtility.CombinePath(AISaveFolder, filename);

			if (File.Exists(behavior.FileName))
			{
				File.Delete(behavior.FileName);
			}

			SaveLoadManager.SaveAllPersistentDataForStructure(behavior, behavior.FileName);
		}

		public static CustomAIBehavior LoadCustomAIBehaviorData(string fileName)
		{
			return SaveLoadManager.LoadPersistentStructureFromFile(fileName) as CustomAIBehavior;
		}


		public static List<CustomAITargetingFilterGameData> GetSupportedTargetingFiltersForAbility(GenericAbilityGameData ability)
		{
			List<CustomAITargetingFilterGameData> supportedFilters = new List<CustomAITargetingFilterGameData>();
			CustomAISupportedTargetingFiltersForAbilityGameData mapping = CustomAISupportedTargetingFiltersForAbilityGameData.Instance;

			// A null ability gets an empty list.
			if (ability == null)
			{
				return supportedFilters;
			}

			//If the ability is not an attack. Then we can't really tell what kind of ability this is.
			//Most likely a non-combat ability in which case just return the self targeting filter
			if (DataObject.IsNullOrEmpty(ability.Attack))
			{
				List<CustomAITargetingFilterGameData> allFilters = new List<CustomAITargetingFilterGameData>();
				ResourceManager.GetGameDataObjects(allFilters);

				AutoTargetingType selfFilterType = AutoTargetingType.Self;
				if (ability is WeaponAttackAbilityGameData)
				{
					selfFilterType = AutoTargetingType.Hostile;
				}

				for (int j = 0; j < allFilters.Count; ++j)
				{
					if (allFilters[j].TargetingFilter == selfFilterType)
					{
						supportedFilters.Add(allFilters[j]);
						return supportedFilters;
					}
				}
			}

			//First make sure the ability is not a forced target ability such as backstab, racial slayer abilities, divine judgement, etc.
			//Forced target attacks are also then treated as also having their target type overwritten by whatever ForcedTarget is using.
			for (int i = 0; ability != null && i < mapping.AttackForcedTargetMappings.Length; ++i)
			{
				if (mapping.AttackForcedTargetMappings[i].AttackedForcedTargetValue == ability.Attack.ForcedTarget)
				{
					supportedFilters.AddRange(mapping.AttackForcedTargetMappings[i].SupportedTargetingFilters);
				}
			}

			// Forced-target mappings take priority; the affected-target-type mappings are used
			// only when none matched.
			if (supportedFilters.Count > 0)
			{
				return supportedFilters;
			}

			//If this is not forced target, then these abilities do not contribute to certain targeting filters i.e. hostiles are out.
			//Next we can just base it purely on the Affected Target Type.
			for (int i = 0; ability != null && i < mapping.TargetTypeMappings.Length; ++i)
			{
				if (mapping.TargetTypeMappings[i].TargetTypeValue == ability.Attack.AffectedTargetType)
				{
					supportedFilters.AddRange(mapping.TargetTypeMappings[i].SupportedTargetingFilters);
				}
			}

			return supportedFilters;
		}

		public static List<AITargetingPreferenceGameData> GetSupportedTargetingPreferencesForTargetingType(CustomAITargetingFilterGameData targetingType)
		{
			List<AITargetingPreferenceGameData> allPreferences = new List<AITargetingPreferenceGameData>();
			List<AITargetingPreferenceGameData> supportedPreferences = new List<AITargetingPreferenceGameData>();
			ResourceManager.GetGameDataObjects(allPreferences);

			for (int i = 0; i < allPreferences.Count; ++i)
			{
				// Preferences with no filter list are never offered.
				if (allPreferences[i].SupportedTargetingFilters == null)
				{
					continue;
				}

				if (allPreferences[i].SupportedTargetingFilters.Contains(targetingType))
				{
					supportedPreferences.Add(allPreferences[i]);
				}
			}
			return supportedPreferences;
		}
	}
} //namespace Game
