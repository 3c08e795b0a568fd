using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Where an experience award came from and how it was shared out over the party; shown as the
	/// console message of the award and its tooltip.
	/// </summary>
	public class ExperienceBreakdown
	{
		public enum ExperienceOrigin
		{
			Combat,
			Quest,
			Exploration,
			Script
		}

		/// <summary>
		/// One member's share of an award.
		/// </summary>
		public class PartyExperienceBreakdown
		{
			public CharacterStats Stats { get; private set; }
			public int Experience { get; private set; }

			public PartyExperienceBreakdown(CharacterStats stats, int experience)
			{
				Stats = stats;
				Experience = experience;
			}
		}

		private readonly ExperienceOrigin m_origin;
		private readonly string m_name;
		private readonly GameDataObject m_content;
		private List<PartyExperienceBreakdown> m_partyBreakdown = new List<PartyExperienceBreakdown>();
		private int m_totalXP;

		/// <param name="origin">What the experience was awarded for.</param>
		/// <param name="name">The text of the award's console message.</param>
		/// <param name="content">The data the award is for (for combat, the bestiary entry of the defeated creature).</param>
		public ExperienceBreakdown(ExperienceOrigin origin, string name, GameDataObject content)
		{
			m_origin = origin;
			m_name = name;
			m_content = content;
		}

		public ExperienceOrigin GetContentType()
		{
			return m_origin;
		}

		public GameDataObject GetContent_CombatEntry()
		{
			return m_origin == ExperienceOrigin.Combat ? m_content : null;
		}

		public string GetName()
		{
			return m_name;
		}

		public void SetPartyBreakdown(List<PartyExperienceBreakdown> partyBreakdown)
		{
			m_partyBreakdown = partyBreakdown ?? new List<PartyExperienceBreakdown>();
		}

		public void SetTotalXP(int totalXP)
		{
			m_totalXP = totalXP;
		}
	}
}
