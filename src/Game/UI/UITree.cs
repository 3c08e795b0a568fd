using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;

// Handles clone positions using an ordered tree of nodes, recursively figures out where new templates are going.
// Clone Source itself is ignored, and is used as a reference point for all offsets.

namespace Game.UI
{
	/// <summary>
	/// Lays out active clone nodes as a forest: each top-level node places its own subtree, and
	/// this class only shifts whole subtrees right until none overlap.
	/// </summary>
	public class UITree : UIPopulator
	{
		[Tooltip("Minimum padding between two cells in the same subtree.")]
		public int NodePadding = 8;
		[Tooltip("Minimum padding between two subtrees.")]
		public int SubtreePadding = 22;
		[SerializeField]
		[Tooltip("The height of one row in this tree.")]
		public int RowHeight = 70;
		[Tooltip("Set object to deactive if we have no children.")]
		public GameObject HideIfEmpty;

		List<UITreeNode> m_topLevelChildren = new List<UITreeNode>();

		public Onyx.OnyxEvent<UITree, UnityEngine.GameObject> OnReposition = new OnyxEvent<UITree, UnityEngine.GameObject>();
		public Onyx.OnyxEvent<UITree, UnityEngine.GameObject> OnRemoveAll = new OnyxEvent<UITree, UnityEngine.GameObject>();


		public UITree()
		{
		}

		/// <summary>
		/// Creates and places a node in the tree.
		/// </summary>
		/// <param name="parent">Parent of the node. Pass in null to create a primary node.</param>
		/// <param name="row">Row that the node will be placed at.</param>
		public UITreeNode AddNode(UITreeNode parent, int row)
		{
			// The node is initialized before it joins the parent's child list, so the parent only
			// ever holds nodes whose Row and owner are already set.
			UITreeNode ret = ActivateClone<UITreeNode>();
			ret.Initialize(this, parent, row);
			if (parent)
			{
				parent.AddChild(ret);
			}

			return ret;
		}

		/// <summary>
		/// Removes all cloned objects from this UITree.
		/// </summary>
		public void RemoveAllClones()
		{
			// Walks backwards so removing by index never skips the clone that shifts into the
			// freed slot.
			for (int i = m_clones.Count - 1; i >= 0; i--)
			{
				RemoveClone(i);
			}

			// In the event that something has extra stuff in this object,
			//  be sure to notify anything that needs to reset itself.
			OnRemoveAll.Trigger(this, this.gameObject);
		}

		public void Reposition()
		{
			OnReposition.Trigger(this, this.gameObject);

			// Top-level nodes are gathered fresh each pass, so a node reparented since the last
			// call is counted in its current place.
			m_topLevelChildren.Clear();

			// First, organize the children to layout in a tree structure.
			foreach (GameObject go in ActiveChildren)
			{
				UITreeNode node = go.GetComponent<UITreeNode>();
				if (node.Parent == null)
				{
					m_topLevelChildren.Add(node);
					// Subtree bounds must be computed here, before sorting, because the collision
					// loop below reads RelativeBounds of every earlier node.
					node.Reposition();
				}
			}

			// Sorted by row ascending, so a subtree starting higher is placed first and later ones
			// are pushed right of it.
			m_topLevelChildren.Sort((UITreeNode a, UITreeNode b) =>
			{
				return a.Row - b.Row;
			});

			for (int i = 0; i < m_topLevelChildren.Count; i++)
			{
				UITreeNode currentTopNode = m_topLevelChildren[i];
				Vector2 currentTopOffset = new Vector2(0f, currentTopNode.Row);

				bool hasFoundCollision = true;

				// Repeats until a full pass finds no overlap, since shifting past one earlier
				// subtree can push this one into another.
				while (hasFoundCollision)
				{
					hasFoundCollision = false;
					for (int j = 0; j < i; j++)
					{
						Onyx.SkewedBounds2D compareTo = m_topLevelChildren[j].RelativeBounds;

						// Bounds are relative, so the earlier subtree's placed x is added to
						// compare in the same space.
						compareTo.OriginPosition.x += m_topLevelChildren[j].transform.localPosition.x;

						Onyx.SkewedBounds2D effectiveBounds = currentTopNode.RelativeBounds;

						effectiveBounds.OriginPosition.x += currentTopOffset.x;

						if (compareTo.Intersects(effectiveBounds))
						{
							// We know that we're to the right of the other object,
							//  so just set current position to the spot after the compared object.
							currentTopOffset.x = compareTo.Right + effectiveBounds.LeftSideWidth + SubtreePadding;
							hasFoundCollision = true;
						}
					}
				}

				// Row becomes a downward pixel offset, e.g. row 2 with RowHeight 70 gives y =
				// -140.
				currentTopNode.transform.localPosition = new Vector3(currentTopOffset.x, -currentTopOffset.y * RowHeight, 0f);
			}
		}
	}
}
