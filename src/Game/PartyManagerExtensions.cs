using Game.GameData;
using UnityEngine;

namespace Game
{
	public static class PartyManagerExtensions
	{
		/// <summary>
		/// The character's status in the party roster; NotInParty for anyone not on it.
		/// </summary>
		public static PartyMemberStatus GetPartyMemberStatus(this PartyManager partyManager, GameObject memberObject)
		{
			PartyMemberData data = memberObject != null ? partyManager.GetPartyMemberData(memberObject) : null;
			return data != null ? data.MemberStatus : PartyMemberStatus.NotInParty;
		}
	}
}
