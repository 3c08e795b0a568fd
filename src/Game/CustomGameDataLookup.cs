/*
 * Caches game data records by kind and answers lookups by enum value or name. Most kinds load
 * lazily: the first call asks ResourceManager to fill a list, wraps it read-only and keeps it in a
 * static field, and later calls reuse that field. The single-item lookups fill their cache first,
 * scan it linearly, and return the kind's Empty object when nothing matches. When ResourceManager
 * reports a game data reload, every cache field is set back to null, so the next call reloads.
 * Weapon types, material replacements, genders and ship supplies are fetched on each call instead,
 * through shared static predicates whose parameter is held in a static field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.GameData;

namespace Game
{
public static class CustomGameDataLookup
{
	/// <summary>
	/// Runs once before the class is first used, so the reload subscription exists before any cache
	/// can be filled.
	/// </summary>
	static CustomGameDataLookup()
	{
		ResourceManager.OnGameDataReloaded.Subscribe(OnGameDataReloaded);
	}

	//////////////////////////////////////////////////////////////////////////
	private static void OnGameDataReloaded(string filename)
	{
		// The lazy getters test for null, so clearing a field is enough to force a reload. The
		// filename argument is ignored, so any reload drops every kind, including the derived
		// standard ship-job list.
		s_racesReadOnly = null;
		s_subracesReadOnly = null;
		s_characterClassesReadOnly = null;
		s_subclassesReadOnly = null;
		s_backgroundsReadOnly = null;
		s_skillsReadOnly = null;
		s_attributesReadOnly = null;
		s_shipAttributesReadOnly = null;
		s_shipJobsReadOnly = null;
		s_shipJobsStandardReadOnly = null;
		s_companions = null;
		s_modalGroups = null;
		s_talkingItems = null;
		s_recipesReadOnly = null;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<RaceGameData> s_racesReadOnly;
	/// <summary>
	/// Returns the same cached collection on every call until a reload. Callers cannot add or
	/// remove items through the read-only wrapper.
	/// </summary>
	public static ReadOnlyCollection<RaceGameData> GetAllRaces()
	{
		if (s_racesReadOnly == null)
		{
			List<RaceGameData> races = new List<RaceGameData>();
			ResourceManager.GetGameDataObjects(races);
			s_racesReadOnly = races.AsReadOnly();
		}
		return s_racesReadOnly;
	}
	public static RaceGameData GetRaceGameDataObject(Race race)
	{
		// Called only to fill s_racesReadOnly, which the loop below reads directly.
		GetAllRaces();
		
		for (int i = 0; i < s_racesReadOnly.Count; ++i)
		{
			// The first record whose Type matches is returned, so a later duplicate with the same
			// Type is never reached.
			if (s_racesReadOnly[i].Type == race)
				return s_racesReadOnly[i];
		}
		// When nothing matches, the shared Empty object is returned rather than null, so callers
		// need no null check.
		return RaceGameData.Empty;
	}

	private static ReadOnlyCollection<SubraceGameData> s_subracesReadOnly;
	public static SubraceGameData GetSubraceGameDataObject(Subrace subrace)
	{
		// Subraces have no public collection getter, so this lookup does the lazy load itself with
		// the same null test.
		if (s_subracesReadOnly == null)
		{
			List<SubraceGameData> subraces = new List<SubraceGameData>();
			ResourceManager.GetGameDataObjects(subraces);
			s_subracesReadOnly = subraces.AsReadOnly();
		}

		for (int i = 0; i < s_subracesReadOnly.Count; ++i)
		{
			if (s_subracesReadOnly[i].Type == subrace)
				return s_subracesReadOnly[i];
		}
		return SubraceGameData.Empty;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<CharacterClassGameData> s_characterClassesReadOnly;
	/// <summary>
	/// Backs the explicit CharacterClass-to-data conversion. It loads the class cache on first use
	/// and returns CharacterClassGameData.Empty when no record has the requested Type.
	/// </summary>
	public static CharacterClassGameData GetCharacterClassGameDataObject(CharacterClass characterClass)
	{
		if (s_characterClassesReadOnly == null)
		{
			List<CharacterClassGameData> classes = new List<CharacterClassGameData>();
			ResourceManager.GetGameDataObjects(classes);
			s_characterClassesReadOnly = classes.AsReadOnly();
		}

		for (int i = 0; i < s_characterClassesReadOnly.Count; ++i)
		{
			if (s_characterClassesReadOnly[i].Type == characterClass)
				return s_characterClassesReadOnly[i];
		}
		return CharacterClassGameData.Empty;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<CharacterSubClassGameData> s_subclassesReadOnly;
	public static ReadOnlyCollection<CharacterSubClassGameData> GetAllSubclasses()
	{
		if (s_subclassesReadOnly == null)
		{
			List<CharacterSubClassGameData> subclasses = new List<CharacterSubClassGameData>();
			ResourceManager.GetGameDataObjects(subclasses);
			s_subclassesReadOnly = subclasses.AsReadOnly();
		}
		return s_subclassesReadOnly;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<BackgroundGameData> s_backgroundsReadOnly;
	public static BackgroundGameData GetBackgroundGameDataObject(Background background)
	{
		if (s_backgroundsReadOnly == null)
		{
			List<BackgroundGameData> backgrounds = new List<BackgroundGameData>();
			ResourceManager.GetGameDataObjects(backgrounds);
			s_backgroundsReadOnly = backgrounds.AsReadOnly();
		}
		for (int i = 0; i < s_backgroundsReadOnly.Count; ++i)
		{
			if (s_backgroundsReadOnly[i].Type == background)
				return s_backgroundsReadOnly[i];
		}
		return BackgroundGameData.Empty;
	}

	//////////////////////////////////////////////////////////////////////////
	static Predicate<global::Onyx.GameDataObject> WeaponTypeDataPredicate = delegate(global::Onyx.GameDataObject gameDataObject)
	{
		// The delegate receives no argument for the wanted type, so it compares against the static
		// field below. That field is read each time the predicate is evaluated for a candidate
		// object.
		return gameDataObject is WeaponTypeGameData
			&& (gameDataObject as WeaponTypeGameData).Type == WeaponTypeDataPredicateWeaponTypeParameter;
	};
	static WeaponType WeaponTypeDataPredicateWeaponTypeParameter;
	public static WeaponTypeGameData GetWeaponTypeGameDataObject(WeaponType weaponType)
	{
		// This must be assigned before the search, because the predicate reads it while the search
		// runs. The value stays set after the call returns.
		WeaponTypeDataPredicateWeaponTypeParameter = weaponType;
		WeaponTypeGameData results = ResourceManager.GetFirstGameDataObject<WeaponTypeGameData>(WeaponTypeDataPredicate);
		// Unlike the cached lookups, a missing weapon type is an error. A null result becomes a
		// NotImplementedException naming the requested value.
		if (results == null) throw new NotImplementedException("No WeaponTypeGameData for WeaponType '" + weaponType + "'.");
		return results;
	}

	//////////////////////////////////////////////////////////////////////////
	static Predicate<global::Onyx.GameDataObject> MaterialReplacementDataPredicate = delegate(global::Onyx.GameDataObject gameDataObject)
	{
		// Matches on DebugName using string ==, so the lookup is by exact, case-sensitive name.
		return gameDataObject is MaterialReplacementGameData
			&& (gameDataObject as MaterialReplacementGameData).DebugName == MaterialReplacementDataPredicateNameParameter;
	};
	static string MaterialReplacementDataPredicateNameParameter;
	public static MaterialReplacementGameData GetMaterialReplacementGameDataObject(string materialReplacementName)
	{
		MaterialReplacementDataPredicateNameParameter = materialReplacementName;
		MaterialReplacementGameData results = ResourceManager.GetFirstGameDataObject<MaterialReplacementGameData>(MaterialReplacementDataPredicate);
		// Returned as is, so a null from GetFirstGameDataObject reaches the caller, who must check
		// for it.
		return results;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<SkillGameData> s_skillsReadOnly;
	public static ReadOnlyCollection<SkillGameData> GetAllSkills()
	{
		if (s_skillsReadOnly == null)
		{
			List<SkillGameData> skills = new List<SkillGameData>();
			ResourceManager.GetGameDataObjects(skills);
			s_skillsReadOnly = skills.AsReadOnly();
		}
		return s_skillsReadOnly;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<AttributeGameData> s_attributesReadOnly;
	public static ReadOnlyCollection<AttributeGameData> GetAllAttributes()
	{
		if (s_attributesReadOnly == null)
		{
			List<AttributeGameData> attributes = new List<AttributeGameData>();
			ResourceManager.GetGameDataObjects(attributes);
			s_attributesReadOnly = attributes.AsReadOnly();
		}
		return s_attributesReadOnly;
	}
	public static AttributeGameData GetAttributeGameDataObject(AttributeType attribute)
	{
		// Called only to fill the attributes cache that the loop reads.
		GetAllAttributes();
		for (int i = 0; i < s_attributesReadOnly.Count; ++i)
		{
			if (s_attributesReadOnly[i].Type == attribute)
				return s_attributesReadOnly[i];
		}
		return AttributeGameData.Empty;
	}
	
	//////////////////////////////////////////////////////////////////////////
	static Predicate<global::Onyx.GameDataObject> GenderDataPredicate = delegate (global::Onyx.GameDataObject gameDataObject)
	{
		return gameDataObject is GenderGameData
			&& (gameDataObject as GenderGameData).Type == GenderDataPredicateGenderParameter;
	};
	static Gender GenderDataPredicateGenderParameter;
	public static GenderGameData GetGenderDataObject(Gender genderType)
	{
		GenderDataPredicateGenderParameter = genderType;
		GenderGameData results = ResourceManager.GetFirstGameDataObject<GenderGameData>(GenderDataPredicate);
		// Same rule as weapon types: a gender with no record throws instead of returning a
		// fallback.
		if (results == null) throw new NotImplementedException("No GenderGameData for Gender '" + genderType + "'.");
		return results;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<ShipAttributeGameData> s_shipAttributesReadOnly;
	public static ReadOnlyCollection<ShipAttributeGameData> GetAllShipAttributes()
	{
		if (s_shipAttributesReadOnly == null)
		{
			List<ShipAttributeGameData> shipAtts = new List<ShipAttributeGameData>();
			ResourceManager.GetGameDataObjects(shipAtts);
			s_shipAttributesReadOnly = shipAtts.AsReadOnly();
		}
		return s_shipAttributesReadOnly;
	}
	public static ShipAttributeGameData GetShipAttributeGameDataObject(ShipAttributeType attribute)
	{
		GetAllShipAttributes();
		for (int i = 0; i < s_shipAttributesReadOnly.Count; ++i)
		{
			if (s_shipAttributesReadOnly[i].Type == attribute)
				return s_shipAttributesReadOnly[i];
		}
		return ShipAttributeGameData.Empty;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<ShipCrewJobGameData> s_shipJobsReadOnly;
	public static ReadOnlyCollection<ShipCrewJobGameData> GetAllShipJobs()
	{
		if (s_shipJobsReadOnly == null)
		{
			List<ShipCrewJobGameData> shipJobs = new List<ShipCrewJobGameData>();
			ResourceManager.GetGameDataObjects(shipJobs);
			s_shipJobsReadOnly = shipJobs.AsReadOnly();
		}
		return s_shipJobsReadOnly;
	}
	public static ReadOnlyCollection<ShipCrewJobGameData> GetAllStandardShipJobs()
	{
		if (s_shipJobsStandardReadOnly == null)
		{
			List<ShipCrewJobGameData> standardShipJobs = new List<ShipCrewJobGameData>();
			// Built from the full ship-job cache, so calling this also loads that cache. Both
			// caches are cleared together on reload.
			foreach (ShipCrewJobGameData crewJob in GetAllShipJobs())
			{
				// Filter out the unassigned and captains
				if (crewJob.Type != ShipCrewJobType.Reserve
					&& crewJob.Type != ShipCrewJobType.Captain
					&& crewJob.Type != ShipCrewJobType.Unassigned
					&& crewJob.Type != ShipCrewJobType.Count)
				{
					// Reserve, Captain, Unassigned and Count are left out. Every other job type is
					// kept in its original order.
					standardShipJobs.Add(crewJob);
				}
			}
			s_shipJobsStandardReadOnly = standardShipJobs.AsReadOnly();
		}
		return s_shipJobsStandardReadOnly;
	}
	private static ReadOnlyCollection<ShipCrewJobGameData> s_shipJobsStandardReadOnly;
	public static ShipCrewJobGameData GetShipCrewJobDataObject(ShipCrewJobType jobType)
	{
		// Called only to fill s_shipJobsReadOnly for the loop. The lookup searches all jobs,
		// including the ones left out of the standard list.
		GetAllShipJobs();
		for (int i = 0; i < s_shipJobsReadOnly.Count; ++i)
		{
			if (s_shipJobsReadOnly[i].Type == jobType)
				return s_shipJobsReadOnly[i];
		}
		return ShipCrewJobGameData.Empty;
	}

	//////////////////////////////////////////////////////////////////////////
	static Predicate<global::Onyx.GameDataObject> ShipSupplyDataPredicate = delegate (global::Onyx.GameDataObject gameDataObject)
	{
		return gameDataObject is ShipSupplyGameData
			&& (gameDataObject as ShipSupplyGameData).Type == ShipSupplyDataPredicateTypeParameter;
	};
	static ShipSupplyType ShipSupplyDataPredicateTypeParameter;
	public static ShipSupplyGameData GetShipSupplyDataObject(ShipSupplyType supplyType)
	{
		ShipSupplyDataPredicateTypeParameter = supplyType;
		ShipSupplyGameData results = ResourceManager.GetFirstGameDataObject<ShipSupplyGameData>(ShipSupplyDataPredicate);
		// May be null when no supply record matches the type, because this kind has no Empty
		// fallback and no throw.
		return results;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<CompanionGameData> s_companions;
	public static ReadOnlyCollection<CompanionGameData> GetAllCompanions()
	{
		if (s_companions == null)
		{
			List<CompanionGameData> companions = new List<CompanionGameData>();
			ResourceManager.GetGameDataObjects(companions);
			s_companions = companions.AsReadOnly();
		}
		return s_companions;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<ModalGroupGameData> s_modalGroups;
	public static ReadOnlyCollection<ModalGroupGameData> GetAllModalGroups()
	{
		if (s_modalGroups == null)
		{
			List<ModalGroupGameData> modalGroups = new List<ModalGroupGameData>();
			ResourceManager.GetGameDataObjects(modalGroups);
			s_modalGroups = modalGroups.AsReadOnly();
		}
		return s_modalGroups;
	}

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<EquippableGameData> s_talkingItems;
	public static ReadOnlyCollection<EquippableGameData> GetAllTalkingItems()
	{
		if (s_talkingItems == null)
		{
			List<EquippableGameData> talkingItems = new List<EquippableGameData>();
			// Unlike the other loaders, this passes a predicate, so only equippables that carry a
			// TalkingItemComponent are cached.
			ResourceManager.GetGameDataObjects(talkingItems, TalkingItemPredicate);
			s_talkingItems = talkingItems.AsReadOnly();
		}
		return s_talkingItems;
	}

	/// <summary>
	/// Declared after the method that uses it. Static field initializers run before the class is
	/// first used, so the field is set by the time GetAllTalkingItems runs.
	/// </summary>
	static Predicate<global::Onyx.GameDataObject> TalkingItemPredicate = delegate(global::Onyx.GameDataObject data)
	{
		return data is EquippableGameData
			&& (data as EquippableGameData).GetComponent<TalkingItemComponent>() != null;
	};

	//////////////////////////////////////////////////////////////////////////
	private static ReadOnlyCollection<RecipeData> s_recipesReadOnly;
	/// <summary>
	/// Recipes use the same lazy cache and are cleared on reload like the other kinds.
	/// </summary>
	public static ReadOnlyCollection<RecipeData> GetAllRecipes()
	{
		if (s_recipesReadOnly == null)
		{
			List<RecipeData> recipes = new List<RecipeData>();
			ResourceManager.GetGameDataObjects(recipes);
			s_recipesReadOnly = recipes.AsReadOnly();
		}
		return s_recipesReadOnly;
	}
}
} //namespace Game
