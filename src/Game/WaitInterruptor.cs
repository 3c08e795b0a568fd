using Game.GameData;
using Onyx;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[ClassTooltip("If attached to a Trigger Collider, the interruptions will only occur if a party member is standing in it. Otherwise, the interruptions will occur anywhere in the scene. You can have more than one of these in each scene.")]
	public class WaitInterruptor : OnyxBehavior
	{
		public WaitInterruptionDataReference[] Interruptions;

		public bool IsValid
		{
			get
			{
				// Remove any null members that may have come out of circulation
				for (int iRemove = m_partyMembersInTrigger.Count - 1; iRemove >= 0; --iRemove)
				{
					// Destroyed Unity objects test false. A member destroyed while inside gets no
					// OnTriggerExit, so it is pruned here.
					if (!m_partyMembersInTrigger[iRemove])
					{
						m_partyMembersInTrigger.RemoveAt(iRemove);
					}
				}

				// There's no additional condition. The trigger really exists (aka we're not a proximity-based thing) and some party member is in there. Otherwise it's just always true.
				return m_collider ? (!m_collider.isTrigger || m_partyMembersInTrigger.Count > 0) : true;
			}
		}

		private Collider m_collider;
		private List<PartyMember> m_partyMembersInTrigger = new List<PartyMember>();

		public override void CacheComponents()
		{
			m_collider = GetComponent<Collider>();
			base.CacheComponents();
		}

		private void OnTriggerEnter(Collider other)
		{
			PartyMember pm = ComponentUtils.GetComponent<PartyMember>(other);
			// Contains stops duplicates when several colliders of one member enter.
			if (pm && !m_partyMembersInTrigger.Contains(pm))
			{
				m_partyMembersInTrigger.Add(pm);
			}
		}

		private void OnTriggerExit(Collider other)
		{
			PartyMember pm = ComponentUtils.GetComponent<PartyMember>(other);
			// A member with several colliders is removed as soon as any one of them exits.
			// Removing null or an absent member does nothing.
			m_partyMembersInTrigger.Remove(pm);
		}
	}
}
