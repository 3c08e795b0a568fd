using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The layout state of one layout component: the layouts that depend on it for each dependency
	/// type, and how deep in a chain of dirty signals it was reached for each type. Marking it dirty
	/// queues it with UILayoutManager and passes the signal on to the dependents that listen for
	/// the type, one level deeper, so the manager repositions sources before their dependents.
	/// </summary>
	public class UILayoutData
	{
		public const DependencyTypeFlags DependencyAll = DependencyTypeFlags.Position | DependencyTypeFlags.Size;

		public const DependencyTypeFlags DependencySizeAndPosition = DependencyTypeFlags.Position | DependencyTypeFlags.Size;

		private readonly List<IUILayoutComponent>[] m_dependents = new List<IUILayoutComponent>[(int)DependencyType.COUNT];

		private readonly int[] m_layoutDepth = new int[(int)DependencyType.COUNT];

		private DependencyTypeFlags m_dirtyFlags = DependencyTypeFlags.None;

		/// <summary>
		/// The component this data belongs to.
		/// </summary>
		public MonoBehaviour SourceBehaviour { get; set; }

		/// <summary>
		/// Whether the component repositions anything when it is dirty.
		/// </summary>
		public bool IsLayout { get; set; }

		public UILayoutData()
		{
			IsLayout = true;
			for (int i = 0; i < m_dependents.Length; i++)
			{
				m_dependents[i] = new List<IUILayoutComponent>();
			}
		}

		public int GetLayoutDepth(DependencyType type)
		{
			return m_layoutDepth[(int)type];
		}

		/// <summary>
		/// A layout is listed once per type however often it registers.
		/// </summary>
		public void RegisterDependent(IUILayoutComponent layout, DependencyType type)
		{
			List<IUILayoutComponent> dependents = m_dependents[(int)type];
			if (layout != null && !dependents.Contains(layout))
			{
				dependents.Add(layout);
			}
		}

		public void UnregisterDependent(IUILayoutComponent layout, DependencyType type)
		{
			m_dependents[(int)type].Remove(layout);
		}

		public void SetDirty()
		{
			SetDirty(0, DependencyAll, true, null);
		}

		/// <summary>
		/// Marks the types in typeFlags dirty at the depth (the deepest depth reached wins) and
		/// queues the component. With recurseHierarchy the signal goes on to every dependent of a
		/// marked type that listens for it, with the flags the dependent passes on, one level
		/// deeper. Each edge is taken once per signal, so a cycle ends.
		/// </summary>
		public void SetDirty(int layoutDepth, DependencyTypeFlags typeFlags, bool recurseHierarchy, HashSet<DependencyEdge> debugEdges)
		{
			IUILayoutComponent source = SourceBehaviour as IUILayoutComponent;
			if (source == null || typeFlags == DependencyTypeFlags.None)
			{
				return;
			}

			for (DependencyType type = DependencyType.Position; type < DependencyType.COUNT; type++)
			{
				DependencyTypeFlags flag = (DependencyTypeFlags)(1 << (int)type);
				if ((flag & typeFlags) == 0)
				{
					continue;
				}
				if ((m_dirtyFlags & flag) == 0 || m_layoutDepth[(int)type] < layoutDepth)
				{
					m_layoutDepth[(int)type] = layoutDepth;
				}
				m_dirtyFlags |= flag;
			}
			UILayoutManager.MarkDirty(source);

			if (recurseHierarchy)
			{
				Propagate(source, layoutDepth, typeFlags, (debugEdges != null) ? debugEdges : new HashSet<DependencyEdge>());
			}
		}

		/// <summary>
		/// Passes the signal for the types to the dependents: each is marked for the type it listens
		/// for, and passes on what its outgoing flags say (nothing stops the signal there).
		/// </summary>
		private void Propagate(IUILayoutComponent source, int layoutDepth, DependencyTypeFlags typeFlags, HashSet<DependencyEdge> debugEdges)
		{
			for (DependencyType type = DependencyType.Position; type < DependencyType.COUNT; type++)
			{
				DependencyTypeFlags flag = (DependencyTypeFlags)(1 << (int)type);
				if ((flag & typeFlags) == 0)
				{
					continue;
				}
				List<IUILayoutComponent> dependents = m_dependents[(int)type];
				for (int i = 0; i < dependents.Count; i++)
				{
					IUILayoutComponent dependent = dependents[i];
					if (UnityObjectUtilities.IsNullGeneric(dependent) || dependent.GetUILayoutData() == null)
					{
						continue;
					}
					if (!debugEdges.Add(new DependencyEdge(source, dependent, type)))
					{
						if (UILayoutManager.Instance != null && UILayoutManager.Instance.LogCycles)
						{
							Debug.LogWarning("UI layout cycle: " + new DependencyEdge(source, dependent, type));
						}
						continue;
					}
					UILayoutComponent component = dependent as UILayoutComponent;
					DependencyTypeFlags outgoing = flag;
					if (component != null)
					{
						if ((component.IListenFor & flag) == 0)
						{
							continue;
						}
						outgoing = component.GetOutgoingFlags(flag);
					}
					UILayoutData dependentData = dependent.GetUILayoutData();
					dependentData.SetDirty(layoutDepth + 1, flag, false, null);
					if (outgoing != DependencyTypeFlags.None)
					{
						dependentData.Propagate(dependent, layoutDepth + 1, outgoing, debugEdges);
					}
				}
			}
		}

		// This method should not be called outside of the framework
		public void _UnsetDirty()
		{
			m_dirtyFlags = DependencyTypeFlags.None;
			for (int i = 0; i < m_layoutDepth.Length; i++)
			{
				m_layoutDepth[i] = 0;
			}
		}
	}
}
