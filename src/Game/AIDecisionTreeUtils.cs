/*
 * Scans a decision tree's nodes for an action node whose action component names the given ability,
 * returning true at the first match and false if none does.
 */
using System;

namespace Game
{
	public static class AIDecisionTreeUtils
	{
		public static bool DecisionTreeContainsAbility(OEIFormats.FlowCharts.AI.AIDecisionTreeData decisionTree, Guid abilityID)
		{
			for (int i = 0; i < decisionTree.Nodes.Count; i++)
			{
				Onyx.AIActionData actionNode = decisionTree.Nodes[i] as Onyx.AIActionData;
				if (actionNode != null)
				{
					GameData.AIActionComponent action = actionNode.Component as GameData.AIActionComponent;
					if (action != null && action.AbilityID == abilityID)
					{
						return true;
					}
				}
			}

			return false;
		}
	}
} //namespace Game
