using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Lists the party members who can assist the primary character of a skill breakdown: one
	/// clone per other active party member, with the member's portrait and the given border
	/// colour.
	/// </summary>
	public class UISkillAssistPopulator : UIPopulator
	{
		public void Set(AssistBreakdown breakdown, Color borderColor)
		{
			Populate(0);
			if (breakdown == null || PartyManager.Instance == null)
			{
				return;
			}
			List<PartyMember> members = PartyManager.Instance.GetActivePrimaryPartyMembers();
			for (int i = 0; i < members.Count; i++)
			{
				PartyMember member = members[i];
				if (member == null || member.gameObject == breakdown.PrimaryCharacter)
				{
					continue;
				}
				GameObject clone = ActivateClone(ActiveChildCount);
				UITexture portrait = clone.GetComponentInChildren<UITexture>();
				if (portrait != null)
				{
					portrait.mainTexture = Portrait.GetTexture(member, Portrait.Style.Small);
				}
				UISprite border = clone.GetComponentInChildren<UISprite>();
				if (border != null)
				{
					border.color = borderColor;
				}
			}
		}
	}
}
