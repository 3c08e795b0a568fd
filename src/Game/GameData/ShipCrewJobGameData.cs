using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	//****************************************************************
	// ShipCrewJobGameData
	//****************************************************************
	
	public class ShipCrewJobGameData : GameDataObject,
		IAbilityTooltipContent,
		IShipAssignTarget, IDisplayName, IIcon
	{
		// Crew Job data. The types of positions crew members can be assigned to,
		// NOT individual ShipCrewMemberData.
		public const String DataTypeID = "97921cb9-21cc-4573-bf1c-a2f7a2761012"; // ShipCrewJob
		public const String BundleName = "ships";

		private static ShipCrewJobGameData s_empty = null;
		/// <summary>
		/// Cached once so that repeated sorts reuse the same delegate.
		/// </summary>
		private Comparison<ShipCrewMember> m_crewRankDescendingComparison;

		public static ShipCrewJobGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewJobGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		//Property to easily access data from the ShipCrewJob component
		public ShipCrewJob ShipCrewJob { get; private set;}

		//The dropdown ShipCrew job type - same enum as the Type from the ShipCrewJob component
		public ShipCrewJobType Type
		{
			get
			{
				return ShipCrewJob.Type;
			}
		}

		public ShipLocation Location
		{
			get
			{
				return ShipCrewJob.Location;
			}
		}

		public int JobName
		{
			get
			{
				return ShipCrewJob.JobName;
			}
		}

		public String GetJobName()
		{
			return ShipCrewJob.GetJobName();
		}

		public String GetJobName(Gender gender)
		{
			return ShipCrewJob.GetJobName(gender);
		}

		public String Icon
		{
			get
			{
				return ShipCrewJob.Icon;
			}
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			//Check for a component of type ShipCrewJob.
			//If there is not one, this object will be empty.
			ShipCrewJob = GetComponent(typeof(ShipCrewJob)) as ShipCrewJob;
			if (ShipCrewJob == null)
			{
				// Full name needed: inside this class ShipCrewJob names the property, not the
				// type.
				ShipCrewJob = Game.GameData.ShipCrewJob.Empty;
			}
		}

		private static ReadOnlyCollection<ShipCrewJobGameData> s_allJobsReadOnly;

		/// <summary>
		/// Built from the resource manager on first access and never refreshed afterwards, so jobs
		/// loaded later are missing from it.
		/// </summary>
		public static ReadOnlyCollection<ShipCrewJobGameData> AllJobs
		{
			get
			{
				if (s_allJobsReadOnly == null)
				{
					List<ShipCrewJobGameData> all = new List<ShipCrewJobGameData>();
					ResourceManager.GetGameDataObjects(all);
					s_allJobsReadOnly = new ReadOnlyCollection<ShipCrewJobGameData>(all);
				}

				return s_allJobsReadOnly;
			}
		}

		//From a ShipCrewJobType return the ShipCrewJobGameData that was built to uniquely
		//wrap around that enumerator.
		public static ShipCrewJobGameData GetJobData(ShipCrewJobType job)
		{
			// Linear scan; the first job with a matching Type wins, and Empty comes back when none
			// matches.
			for (int i = 0; i < AllJobs.Count; i++)
			{
				if (AllJobs[i].Type == job)
				{
					return AllJobs[i];
				}
			}

			return Game.GameData.ShipCrewJobGameData.Empty;
		}

		/// <summary>
		/// Sorts the list in place, highest rank for this job first. List.Sort is not stable, so
		/// the order among equal ranks is not kept.
		/// </summary>
		public void SortCrewByRank(List<ShipCrewMember> crewMembers)
		{
			if (m_crewRankDescendingComparison == null)
			{
				m_crewRankDescendingComparison = CompareCrewByRankDescending;
			}

			//Sort through the inputted list and put the crew members in order based on their rank score value
			crewMembers.Sort(m_crewRankDescendingComparison);
		}

		//Comparator function for ordering a list of crewMembers
		//The higher the crewMember's rank in this job, the further up in the sort they are moved.
		public int CompareCrewByRankDescending(ShipCrewMember a, ShipCrewMember b)
		{
			// Arguments are swapped (b against a) to get descending order, e.g. ranks 1,3,2 become
			// 3,2,1.
			int rankComparison = b.GetJobLevel(this).Rank.CompareTo(a.GetJobLevel(this).Rank);
			return rankComparison;
		}

		//Easy conversion from ShipCrewJobGameData to the ShipCrewJobType enum,
		//Allows calling functions that take in one type and convert to the other seamlessly,
		//i.e. can call GetCrewByJob(ShipCrewJobGameData) instead of GetCrewByJob(ShipJobCrewGameData.Type)
		public static implicit operator ShipCrewJobType(ShipCrewJobGameData jobData)
		{
			// A null jobData makes this conversion throw.
			return jobData.Type;
		}

		public int GetMaxSlots(ShipState state)
		{
			// The slot count comes from the ship's configuration for this job's Type.
			return state.Configuration.ShipData.GetSlotCount(Type);
		}
		public bool IsRealSlot { get { return true; } }
		public void SortCrew(List<ShipCrewMember> crewMembers)
		{
			SortCrewByRank(crewMembers);
		}
		public string GetName(Gender gender) { return GetJobName(gender); }
		public SpriteKey GetSpriteIcon() { return new SpriteKey(UIAtlasManager.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon)); }
		
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			// This tooltip is always empty.
			return string.Empty;
		}
	}
		

	//****************************************************************
	// ShipCrewJobGameDataReference
	//****************************************************************

	[System.Serializable]
	public class ShipCrewJobGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(ShipCrewJobGameData.DataTypeID) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private ShipCrewJobGameData m_data = null;

		public ShipCrewJobGameDataReference()
		{
		}
		
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ShipCrewJobGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as ShipCrewJobGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = ShipCrewJobGameData.Empty;
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		public ShipCrewJob ShipCrewJob { get { if (m_data != null) return m_data.ShipCrewJob; AssignReference(); return m_data.ShipCrewJob; } }
		public ShipCrewJobType Type { get { return ShipCrewJob.Type; } }
		public ShipLocation Location { get { return ShipCrewJob.Location; } }
		public int JobName { get { return ShipCrewJob.JobName; } }
		public String GetJobName() { return ShipCrewJob.GetJobName(); }
		public String GetJobName(Gender gender) { return ShipCrewJob.GetJobName(gender); }
		public String Icon { get { return ShipCrewJob.Icon; } }
	}
}
