using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Onyx;
using UnityEngine;

namespace Game.GameData
{

	//****************************************************************
	// ShipCrewMemberData
	//****************************************************************
	
	public class ShipCrewMemberData : ItemGameData, IDisplayName
	{
		// Crew member data. The archetypes from which crew members are generated.
		public const String DataTypeID = "f79da832-1b78-4847-8fea-f83c43c2f206"; // ShipCrewMember
		public const String BundleName = "ships";

		private static ShipCrewMemberData s_empty = null;

		/// <summary>
		/// Shared empty archetype, created on first use.
		/// </summary>
		public static ShipCrewMemberData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewMemberData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		//Property to access data from the ShipCrewMemberDataComponent
		public ShipCrewMemberDataComponent ShipCrewMemberDataComponent { get; private set;}

		public String CrewPrefab
		{
			get
			{
				return ShipCrewMemberDataComponent.CrewPrefab;
			}
		}

		public CharacterStatsGameData CharacterStats
		{
			get
			{
				return ShipCrewMemberDataComponent.CharacterStats;
			}
		}

		public Guid CharacterStatsID
		{
			get
			{
				return ShipCrewMemberDataComponent.CharacterStatsID;
			}
		}
		public int HireCost
		{
			get
			{
				return ShipCrewMemberDataComponent.HireCost;
			}
		}

		//The base wage represents the wage earned before applying the appropriate crew rank modifier
		//to come out with the actual daily wages
		public int BaseWage
		{
			get
			{
				return ShipCrewMemberDataComponent.BaseWage;
			}
		}

		public int BaseFood
		{
			get
			{
				return ShipCrewMemberDataComponent.BaseFood;
			}
		}

		public int BaseDrink
		{
			get
			{
				return ShipCrewMemberDataComponent.BaseDrink;
			}
		}

		public int OverrideSailorTales
		{
			get
			{
				return ShipCrewMemberDataComponent.OverrideSailorTales;
			}
		}

		//The array of base ScriptingProfile Ship attributes that can be trained at home ports (e.g. combat, navigation, doctor and sailing)
		//This array has been initiated to be the same length as there are ShipCrewJob positions on the ship.
		public ShipCrewJobTraitStructure[] DefaultTraits
		{
			get
			{
				return ShipCrewMemberDataComponent.DefaultTraits;
			}
		}
 
		//Personality types of this character. These can effect loyalty action chance percentages. Also, some actions are restricted by certain
		//personality types and unable to be performed.
		public List<ShipCrewPersonalityGameData> Personality
		{
			get
			{
				return ShipCrewMemberDataComponent.Personality;
			}
		}

		//The Portrait Location of the Crew Member.
		public String Portrait
		{
			get
			{
				return ShipCrewMemberDataComponent.Portrait;
			}
		}

		/// <summary>
		/// Base links first; a missing component becomes the empty component, so every property
		/// above stays readable.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			//Check for a component of type ShipCrewMemberDataComponent.
			//If there is not one, this object will be empty.
			ShipCrewMemberDataComponent = GetComponent(typeof(ShipCrewMemberDataComponent)) as ShipCrewMemberDataComponent;
			if (ShipCrewMemberDataComponent == null)
			{
				ShipCrewMemberDataComponent = Game.GameData.ShipCrewMemberDataComponent.Empty;
			}
		}

		private static IList<ShipCrewMemberData> s_allCrewMembers;
		/// <summary>
		/// Loaded once and then cached for the process; the list is read-only.
		/// </summary>
		public static IList<ShipCrewMemberData> AllCrewMembers
		{
			get
			{
				if (s_allCrewMembers == null)
				{
					List<ShipCrewMemberData> all = new List<ShipCrewMemberData>();
					ResourceManager.GetGameDataObjects(all);
					s_allCrewMembers = new ReadOnlyCollection<ShipCrewMemberData>(all);
				}

				return s_allCrewMembers;
			}
		}

		//This function retrieves the Portrait Texture for the ShipCrewMemberData at the specified Portrait location,
		//returning a properly scaled preloaded texture.
		public Texture2D GetPortrait()
		{
			// Without a portrait path there is no texture, so callers must handle null.
			if (!string.IsNullOrEmpty(Portrait))
			{
				// Loads the portrait at 76 by 96.
				return Game.Portrait.LoadTexture2DFromPath(Portrait, 76, 96);
			}
			return null;
		}

		public override Texture2D GetLargeIcon()
		{
			return GetPortrait();
		}


		//Crewmember base object
		private GameObject m_prefab;

		private bool m_loadedPrefab = false;
		/// <summary>
		/// Load is tried once: m_loadedPrefab is set even when loading fails, so a missing prefab
		/// is logged only once and null comes back after that.
		/// </summary>
		public GameObject GetPrefab()
		{
			if (!m_loadedPrefab)
			{
				if (!string.IsNullOrEmpty(CrewPrefab))
				{
					UnityEngine.Object loadedObject = ResourceManager.LoadAsset(CrewPrefab, AssetBundleHint.Characters, false, RootObjectContainer.ContainerType.LocalScene);
					m_prefab = loadedObject as GameObject;

					// Tells a missing asset apart from an asset that is not a GameObject, so the
					// error message is correct.
					if (loadedObject == null)
					{
						Debug.LogError("Crew Member '" + DebugName + "': character prefab not found at asset path '" + CrewPrefab + "'.");
					}
					else if (m_prefab == null)
					{
						Debug.LogError("Crew Member '" + DebugName + "': character prefab file '" + CrewPrefab + "' is not a prefab.", loadedObject);
					}
				}

				m_loadedPrefab = true;
			}

			return m_prefab;
		}

		//Return the highest ShipCrewJobType where the CrewTrait is the highest rank level for that type
		public ShipCrewJobType GetBestJob()
		{
			// Stays None unless some rank is above 0. Only a strictly higher rank replaces the
			// best, so on ties the first trait in the array wins.
			ShipCrewJobType bestJob = ShipCrewJobType.None;
			int bestRank = 0;
			for (int i = 0; i < DefaultTraits.Length; i++)
			{
				int rank = DefaultTraits[i].CrewTrait.Rank;
				if (rank > bestRank)
				{
					bestRank = rank;
					bestJob = DefaultTraits[i].JobType;
				}
			}

			return bestJob;
		}

		//Return the ShipCrewMemberData's current ShipCrewJobTrait rank leveling for a particular ShipCrewJobType
		public ShipCrewTraitGameData GetJobLevel(ShipCrewJobType jobType)
		{
			//Look through this member's ShipCrewJobTraitStructure array and find the appropriate entry for the requested job type
			for (int i = 0; i < DefaultTraits.Length; i++)
			{
				// The first entry matching the job type is returned.
				if (DefaultTraits[i].JobType == jobType)
				{
					return DefaultTraits[i].CrewTrait;
				}
			}
			//If none found, return the first or lowest job level
			return ShipCrewTraitGameData.GetRankByIndex(0);
		}

		/// <summary>
		/// Supply types not handled here cost 0.
		/// </summary>
		public int GetBaseRate(DailyResourceType supplyType)
		{
			switch (supplyType)
			{
				case DailyResourceType.Food:
					return BaseFood;
				case DailyResourceType.Drink:
					return BaseDrink;
				case DailyResourceType.Wages:
					return BaseWage;
			}
			return 0;
		}

		public int GetDailyWage() { return GetDailyWage(GetTotalTraitLevel()); }
		/// <summary>
		/// Hypothetical wage: base wage times rank, e.g. 5 times rank 3 gives 15. A rank of 0 gives
		/// no wage.
		/// </summary>
		public int GetDailyWage(int crewRank)
		{
			//Because it is reasonable for another party to query for hypothetical wage calculations,
			//this function and its overload have been created

			return BaseWage * crewRank;
		}

		/// <summary>
		/// Sum of ranks over all default traits, e.g. ranks 1,2,0 give 3. An empty array gives 0.
		/// </summary>
		public int GetTotalTraitLevel()
		{
			int sum = 0;
			for (int i = 0; i < DefaultTraits.Length; ++i)
			{
				sum += DefaultTraits[i].CrewTrait.Rank;
			}

			return sum;
		}

		public override string GetName(Gender gender) { return CharacterStats.GetDisplayName(gender); }
	}
}
