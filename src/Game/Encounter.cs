using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A group of creatures that meet the party together. Members added to it get their starting
	/// progression at the encounter's level (when it sets one), and the encounter counts how many
	/// of them have died, which scripts on it test.
	/// </summary>
	public class Encounter : OnyxBehavior
	{
		[Tooltip("The level of the encounter's creatures; 0 keeps each creature's own level.")]
		public int Level = 0;

		[Tooltip("Creatures placed in the scene as members of this encounter.")]
		public GameObject[] StartingMembers = new GameObject[0];

		private readonly List<GameObject> m_members = new List<GameObject>();

		public int DeadCount { get; private set; }

		public IList<GameObject> Members
		{
			get { return m_members; }
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			for (int i = 0; i < StartingMembers.Length; i++)
			{
				AddMember(StartingMembers[i]);
			}
		}

		/// <summary>
		/// Makes the creature a member: it gets its progression and its death is counted.
		/// </summary>
		public void AddMember(GameObject member)
		{
			if (member == null || m_members.Contains(member))
			{
				return;
			}
			m_members.Add(member);

			CharacterStats stats = member.GetComponent<CharacterStats>();
			if (stats != null)
			{
				stats.HandleEncounterStartingProgression(this);
			}

			Health health = member.GetComponent<Health>();
			if (health != null)
			{
				health.OnDeath += HandleMemberDeath;
			}
		}

		private void HandleMemberDeath(GameObject member, CombatEventArgs args)
		{
			DeadCount++;
		}

		protected override void OnyxDestroy()
		{
			for (int i = 0; i < m_members.Count; i++)
			{
				Health health = m_members[i] != null ? m_members[i].GetComponent<Health>() : null;
				if (health != null)
				{
					health.OnDeath -= HandleMemberDeath;
				}
			}
			base.OnyxDestroy();
		}
	}
}
