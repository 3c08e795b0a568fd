/*
 * Calls Populate with the number of collections, then activates a clone for each index and hands
 * that clone its collection through UIScriptedInteractionStatIcon.Set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	public class UIScriptedInteractionStatChecks : UIPopulator
	{
		public void Load(List<InteractionStatCheckCollection> statChecks)
		{
			Populate(statChecks.Count);
			for(int i = 0; i < statChecks.Count; ++i)
			{
				GameObject statCheck = ActivateClone(i);
				UIScriptedInteractionStatIcon statCheckIcon = statCheck.GetComponent<UIScriptedInteractionStatIcon>();
				statCheckIcon.Set(statChecks[i]);
			}
		}
	}
}
