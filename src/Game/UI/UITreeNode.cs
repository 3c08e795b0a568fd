/*
 * Lays out one node of a UI tree together with its subtree. Reposition lays out every child first,
 * bottom-up, then places them side by side around a middle child. Children are spaced by the
 * owner's NodePadding and offset downward by their row difference times RowHeight. A line is added
 * from this node to each child, and the subtree's extent is stored in m_relativeBounds for the
 * parent or the tree to place it. Initialize must run before Reposition, because Owner supplies
 * the padding and row height. Bounds are in pixels horizontally and in rows vertically.
 */
using Onyx;
using UnityEngine;
using System.Collections.Generic;

namespace Game.UI
{
	public class UITreeNode : OnyxBehavior
	{
		[SerializeField]
		[Tooltip("Bounds Parent containing this node's local content.")]
		private UIBoundsParent m_selfContent;

		[SerializeField]
		private UITreeLinesPopulator m_lines;

		[SerializeField]
		private Transform m_linesReciever;

		private UITree m_owner;
		/// <summary>
		/// Valid only after Reposition has run; callers read it through RelativeBounds.
		/// </summary>
		public Onyx.SkewedBounds2D m_relativeBounds;

		List<UITreeNode> m_children = new List<UITreeNode>();

		public UITreeNode()
		{
			
		}

		public UITree Owner
		{
			get
			{
				return m_owner;
			}
		}

		public UITreeNode Parent { get; private set; }
		public int Row { get; private set; }

		public UITreeLinesPopulator Lines
		{
			get
			{
				return m_lines;
			}
		}

		public Onyx.SkewedBounds2D RelativeBounds
		{
			get
			{
				return m_relativeBounds;
			}
		}

		/// <summary>
		/// Clearing children lets a reused clone start empty; the tree links children afterwards
		/// through AddChild.
		/// </summary>
		public void Initialize(UITree tree, UITreeNode parent, int row)
		{
			m_owner = tree;
			m_children.Clear();

			// Cache variables.
			Row = row;

			// Perform some finalizing actions.
			SetParent(parent);
		}

		/// <summary>
		/// Top-level nodes go under the owner's ParentObject; if there is none, the transform's
		/// parent is left unchanged.
		/// </summary>
		public void SetParent(UITreeNode parent)
		{
			Parent = parent;
			if (Parent)
			{
				transform.parent = Parent.transform;
			}
			else if (Owner != null && Owner.ParentObject != null)
			{
				transform.parent = Owner.ParentObject.transform;
			}
		}

		public void AddChild(UITreeNode child)
		{
			m_children.Add(child);
		}

		public void Reposition()
		{
			// Clear out any lines already made.
			m_lines.Populate(0);

			// No children? simple, it's so simple.
			if (m_children.Count == 0)
			{
				// A leaf's bounds take the width of its own content and sit at its own row.
				m_selfContent.Reposition();
				m_relativeBounds = new SkewedBounds2D(new Vector2(0, Row), m_selfContent.Bounds.size.x, 0f);
				return;
			}

			// We have children (let's go tree building!)

			// First, we need to check out our children.
			float childrenMinimumHeight = float.MaxValue;
			// The extremes start from MaxValue and 0, and this node's Row is folded in after the
			// loop. Example: Row 2 with leaf children at rows 3 and 4 gives a top of 2 and a
			// bottom of 4.
			float childrenMaximumHeight = 0;

			for (int i = 0; i < m_children.Count; i++)
			{
				m_children[i].Reposition();

				childrenMinimumHeight = Mathf.Min(childrenMinimumHeight, m_children[i].RelativeBounds.Top);
				childrenMaximumHeight = Mathf.Max(childrenMaximumHeight, m_children[i].RelativeBounds.Bottom);
			}

			childrenMinimumHeight = Mathf.Min(childrenMinimumHeight, Row);
			childrenMaximumHeight = Mathf.Max(childrenMaximumHeight, Row);

			// Ok, we know our height, so our children's lowest and highest row.
			// Now lets just align things.
			int center = (m_children.Count - 1) / 2;

			// Align middle first (this will be the lowest relative point on this tree)
			m_children[center].transform.localPosition = new Vector3(0, -(m_children[center].Row - Row) * Owner.RowHeight, 0);

			// The center index is (Count-1)/2, so 3 or 4 children both give 1; that child sits at
			// x 0, directly below this node.
			float currentLeft = m_children[center].RelativeBounds.Left;

			for (int i = center - 1; i >= 0; i--)
			{
				UITreeNode node = m_children[i];
				// Each left sibling puts its right edge NodePadding left of currentLeft. Example:
				// currentLeft -50, padding 8 and side widths of 30 give x -88, and currentLeft
				// becomes -118.
				node.transform.localPosition = new Vector3(currentLeft - Owner.NodePadding - node.RelativeBounds.RightSideWidth, -(node.Row - Row) * Owner.RowHeight, 0);
				currentLeft = node.transform.localPosition.x - node.RelativeBounds.LeftSideWidth;
			}

			float currentRight = m_children[center].RelativeBounds.Right;

			// This mirrors the left pass, moving currentRight outward to each new right edge.
			for (int i = center + 1; i < m_children.Count; i++)
			{
				UITreeNode node = m_children[i];
				node.transform.localPosition = new Vector3(currentRight + Owner.NodePadding + node.RelativeBounds.LeftSideWidth, -(node.Row - Row) * Owner.RowHeight, 0);
				currentRight = node.transform.localPosition.x + node.RelativeBounds.RightSideWidth;
			}

			// Create the lines
			foreach (UITreeNode child in m_children)
			{
				// Lines run in this node's local space to each child's receiver point. Populate(0)
				// at the top of Reposition cleared the old ones, so repeated layouts do not pile
				// up lines.
				m_lines.AddLine(this, child, m_lines.transform.localPosition, child.transform.localPosition + child.m_linesReciever.localPosition);
			}

			m_relativeBounds = new SkewedBounds2D(new Vector2(0, Row), currentLeft, currentRight, childrenMinimumHeight, childrenMaximumHeight);
			m_relativeBounds.Offset.x = m_relativeBounds.Width / 2 + m_children[0].RelativeBounds.Left + m_children[0].transform.localPosition.x;
			m_relativeBounds.Offset.y = m_relativeBounds.Height / 2f;
		}

		void OnDrawGizmos()
		{
			// Rows are turned into pixels and negated, since rows grow downward.
			Gizmos.matrix = transform.localToWorldMatrix;

			// Center
			Vector3 center = new Vector3((m_relativeBounds.Right + m_relativeBounds.Left) / 2, -(Owner.RowHeight) * (m_relativeBounds.Bottom + m_relativeBounds.Top) / 2, 0);
			// Size
			Vector3 size = new Vector3(m_relativeBounds.Width, m_relativeBounds.Height * Owner.RowHeight, 0f);
			Gizmos.DrawWireCube(center, size);
			Gizmos.DrawWireSphere(m_relativeBounds.OriginPosition, 4f);

			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(center, 4f);
		}
	}
}
