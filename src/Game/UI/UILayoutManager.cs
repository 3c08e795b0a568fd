/*
 * Batches layout work: MarkDirty queues each component once, and the single manager repositions
 * all queued components in LateUpdate, after ordinary Update calls. Repositioning repeats for each
 * dependency type from Size down to zero, re-sorting the buffer by layout depth for that type each
 * time. Afterwards surviving components are marked clean and both collections are emptied. It also
 * runs in the editor.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	[ExecuteInEditMode]
	public class UILayoutManager : MonoBehaviour
	{
		/// <summary>
		/// The set rejects duplicates and answers IsDirty; the list holds the same entries in a
		/// sortable order.
		/// </summary>
		private static readonly HashSet<IUILayoutComponent> s_dirtyLayouts = new HashSet<IUILayoutComponent>();
		private static readonly List<IUILayoutComponent> s_layoutBuffer = new List<IUILayoutComponent>();

		private static UILayoutManager s_instance;

		public bool LogCycles;

		public static UILayoutManager Instance
		{
			get
			{
				// Falls back to searching the scene when no instance has registered itself in
				// Awake.
				if (s_instance == null)
				{
					s_instance = ResourceManager.FindObjectOfType<UILayoutManager>();
				}

				return s_instance;
			}
		}

		private void Awake()
		{
			s_instance = this;
		}

		private void OnDestroy()
		{
			// Clears the static reference only if it points here, so destroying a second manager
			// does not unregister the live one.
			if (s_instance == this)
			{
				s_instance = null;
			}
		}

		private void LateUpdate()
		{
			//Only do stuff if we actually have something in our dirty buffer
			if (s_dirtyLayouts.Count > 0)
			{
				//Keeps track of the deepest layout depth seen
				int depth = 0;
				for (DependencyType search = DependencyType.Size; search >= 0; search--)
				{
					//Sort by the current search terms
					s_layoutBuffer.Sort(UILayoutComponent.GetLayoutDepthComparison(search));
					for (int i = 0; i < s_layoutBuffer.Count; i++)
					{
						IUILayoutComponent layout = s_layoutBuffer[i];
						// Destroyed components, non-layouts and those whose source behaviour is
						// inactive or disabled are skipped, yet are still dropped from the queue
						// below.
						if (!IsDestroyedLayoutComponent(layout) && layout.IsLayout && layout.GetUILayoutData().SourceBehaviour.isActiveAndEnabled)
						{
							depth = Mathf.Max(layout.GetLayoutDepth(search), depth);
							layout.Reposition();
						}
					}
				}

				//Unset everything after we're done
				foreach (IUILayoutComponent layout in s_layoutBuffer)
				{
					if (!IsDestroyedLayoutComponent(layout))
					{
						layout._UnsetDirty();
					}
				}

				//Clear this shit to be safe
				s_dirtyLayouts.Clear();
				s_layoutBuffer.Clear();
			}
		}

		private static bool IsDestroyedLayoutComponent(IUILayoutComponent layout)
		{
			// A component counts as destroyed when it is null by Unity's rules, has no layout
			// data, or its source behaviour has been destroyed.
			return UnityObjectUtilities.IsNullGeneric(layout) || layout.GetUILayoutData() == null || !layout.GetUILayoutData().SourceBehaviour;
		}

		public static void MarkDirty(IUILayoutComponent layout)
		{
			if (UnityObjectUtilities.IsNullGeneric(layout))
			{
				throw new ArgumentNullException("layout");
			}
			// Add returns false for an entry already queued, so a layout marked twice before
			// LateUpdate is repositioned once per pass.
			if (s_dirtyLayouts.Add(layout))
			{
				//Add our dirty to second buffer
				s_layoutBuffer.Add(layout);
			}
		}

		public static bool IsDirty(IUILayoutComponent layout)
		{
			return s_dirtyLayouts.Contains(layout);
		}

		public void DirtyAll()
		{
			// Marks every UILayoutComponent found on this object and its children dirty for all
			// dependencies.
			var layouts = GetComponentsInChildren<UILayoutComponent>();

			foreach(var layout in layouts)
			{
				layout.SetDirty(0, UILayoutData.DependencyAll, true, null);
			}
		}
	}
}
