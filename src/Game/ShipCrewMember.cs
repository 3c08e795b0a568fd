using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A hired sailor: an item of the crew inventory that can be seated in a ship's crew slot. Each
	/// job the sailor has served in earns sailor tales, and the tales of a job set the sailor's rank
	/// in it (through the global ship settings' trait unlock table).
	/// </summary>
	public class ShipCrewMember : Item
	{
		/// <summary>
		/// A sailor's standing in one job.
		/// </summary>
		public struct JobLevel
		{
			public int Rank;

			/// <summary>
			/// How much faster duel events are dealt with under this sailor as boatswain: one and a
			/// quarter per rank.
			/// </summary>
			public float BoatswainEventRateMultiplier
			{
				get { return 1f + 0.25f * Rank; }
			}

			/// <summary>
			/// The icon of the rank trait that this rank stands for.
			/// </summary>
			public SpriteKey GetSpriteIcon()
			{
				return ShipCrewTraitGameData.GetRankByIndex(Rank).GetSpriteIcon();
			}
		}

		private Dictionary<ShipCrewJobType, int> m_sailorTales = new Dictionary<ShipCrewJobType, int>();

		public ShipCrewMember()
		{
		}

		/// <summary>
		/// The job of the crew slot the sailor is seated in; Reserve when not seated.
		/// </summary>
		public ShipCrewJobType AssignedJob = ShipCrewJobType.Reserve;

		/// <summary>
		/// The sailor's trait in each job, indexed by the job (null where the sailor has none).
		/// </summary>
		public ShipCrewTraitGameData[] JobTraits
		{
			get
			{
				if (m_jobTraits == null)
				{
					m_jobTraits = new ShipCrewTraitGameData[(int)ShipCrewJobType.Count];
					if (CrewMemberData != null && CrewMemberData.ShipCrewMemberDataComponent.DefaultTraits != null)
					{
						foreach (ShipCrewJobTraitStructure trait in CrewMemberData.ShipCrewMemberDataComponent.DefaultTraits)
						{
							int job = (int)trait.JobType;
							if (job >= 0 && job < m_jobTraits.Length)
							{
								m_jobTraits[job] = trait.CrewTrait;
							}
						}
					}
				}
				return m_jobTraits;
			}
		}
		private ShipCrewTraitGameData[] m_jobTraits;

		public ShipCrewMemberData CrewMemberData
		{
			get { return ItemData as ShipCrewMemberData; }
		}

		/// <summary>
		/// Raised when the sailor is assigned to or taken off a duel event.
		/// </summary>
		public OnyxEvent<ShipCrewMember> OnEventAssignmentChanged
		{
			get
			{
				if (m_onEventAssignmentChanged == null)
				{
					m_onEventAssignmentChanged = new OnyxEvent<ShipCrewMember>();
				}
				return m_onEventAssignmentChanged;
			}
		}
		private OnyxEvent<ShipCrewMember> m_onEventAssignmentChanged;

		/// <summary>
		/// Whether the sailor speaks in conversations: named sailors (those with a portrait) do.
		/// </summary>
		public bool IsSpeaker
		{
			get { return CrewMemberData != null && !string.IsNullOrEmpty(CrewMemberData.ShipCrewMemberDataComponent.Portrait); }
		}

		public int GetSailorTales(ShipCrewJobType jobType)
		{
			int tales;
			m_sailorTales.TryGetValue(jobType, out tales);
			return tales;
		}

		public void AddSailorTales(ShipCrewJobType jobType, int tales)
		{
			m_sailorTales[jobType] = GetSailorTales(jobType) + tales;
		}

		public JobLevel GetJobLevel(ShipCrewJobType jobType)
		{
			JobLevel level = new JobLevel();
			GlobalShipSettingsGameData settings = GlobalShipSettingsGameData.Instance;
			if (settings != null && settings.CrewTraitUnlockRequirements != null && settings.CrewTraitUnlockRequirements.Length > 0)
			{
				level.Rank = System.Math.Max(0, System.Math.Min(settings.GetCrewTraitLevel(GetSailorTales(jobType)), settings.GetMaxTraitLevel(jobType)));
			}
			return level;
		}

		/// <summary>
		/// The highest rank the sailor holds in any job.
		/// </summary>
		public int GetBestRank()
		{
			int best = 0;
			foreach (ShipCrewJobType jobType in m_sailorTales.Keys)
			{
				best = System.Math.Max(best, GetJobLevel(jobType).Rank);
			}
			return best;
		}

		/// <summary>
		/// Sorts the lowest ranked sailors first, so the ones whose work matters least are taken first.
		/// </summary>
		public static void SortCrewByUsefulRankInverted(List<ShipCrewMember> crewMembers)
		{
			crewMembers.Sort((a, b) => a.GetBestRank().CompareTo(b.GetBestRank()));
		}
	}
}
