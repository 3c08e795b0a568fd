using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Fills the ability tree (the UITree on this object) with a node for each ability that the
	/// class selected in the tree may pick: a node hangs under the node of the ability it requires,
	/// on the row of its power level. Every pick and drop in the ability selection window is passed
	/// to the nodes, so that they show which abilities may be picked.
	/// </summary>
	public class UICharacterCreationAbilityTreeNodePopulator : UIParentSelectorListener<CharacterClassGameData>
	{
		private UITree m_tree;
		private readonly List<UICharacterCreationAbilityTreeNode> m_nodes = new List<UICharacterCreationAbilityTreeNode>();

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_tree = GetComponent<UITree>();
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilitySelected.Subscribe(RefreshNodes);
			UISingletonHudWindow<UIAbilitySelectionManager>.Instance.OnAbilityDeselected.Subscribe(RefreshNodes);
		}

		protected override void OnyxDestroy()
		{
			UIAbilitySelectionManager window = UISingletonHudWindow<UIAbilitySelectionManager>.Instance;
			if (window != null)
			{
				window.OnAbilitySelected.UnsubscribeSafe(RefreshNodes);
				window.OnAbilityDeselected.UnsubscribeSafe(RefreshNodes);
			}
			base.OnyxDestroy();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// The first look-up of the class fills the tree; each later opening brings the nodes up
			// to the window's new picks.
			if (ParentSelector != null)
			{
				RefreshNodes(null);
			}
		}

		protected override void NotifySelectionChanged(CharacterClassGameData selection)
		{
			m_tree.RemoveAllClones();
			m_nodes.Clear();
			ClassProgressionTableGameData table = DataObject.IsNullOrEmpty(selection) ? null : ProgressionTableManager.GetClassProgressionTable(selection.Type);
			if (DataObject.IsNullOrEmpty(table))
			{
				return;
			}
			foreach (UnlockableAbility ability in table.AbilityUnlocks)
			{
				if (ability.UnlockStyle != AbilityUnlockStyle.Unlockable || !ability.Category.HasAny(BaseProgressionTableGameData.CustomOrGeneralFlags) || !ability.IsClassAbility(selection.Type))
				{
					continue;
				}
				UICharacterCreationAbilityTreeNode parent = m_nodes.Find(node => node.SelectedObject.AddAbility == ability.Prerequisites.RequiresAbility);
				UITreeNode treeNode = m_tree.AddNode(parent != null ? parent.GetComponent<UITreeNode>() : null, ability.Prerequisites.PowerLevelRequirement.MinimumPowerLevel);
				UICharacterCreationAbilityTreeNode abilityNode = treeNode.GetComponent<UICharacterCreationAbilityTreeNode>();
				abilityNode.ResetAbilityData();
				abilityNode.SelectedObject = ability;
				m_nodes.Add(abilityNode);
			}
			m_tree.Reposition();
			RefreshNodes(null);
		}

		private void RefreshNodes(UnlockableAbility ability)
		{
			for (int i = 0; i < m_nodes.Count; i++)
			{
				m_nodes[i].OnAbilitySelectionChanged(ability);
			}
		}
	}
}
