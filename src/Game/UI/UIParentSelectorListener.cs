using System;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base for UI widgets that follow an ISelectAnObject&lt;T&gt; found among their parents and
	/// refresh on its selection changes.
	/// </summary>
	public abstract class UIParentSelectorListener<T> : OnyxBehavior
	{
		ISelectAnObject<T> m_parentSelector;
		bool m_init;

		protected ISelectAnObject<T> ParentSelector
		{
			get
			{
				// Lets subclasses use the parent before OnyxStart runs. The lookup is done only
				// once, even when it finds nothing.
				if (!m_init)
				{
					FindParent();
				}
				return m_parentSelector;
			}
		}

		protected IMultiselectCharacters ParentMultiselector
		{
			get
			{
				return ParentSelector as IMultiselectCharacters;
			}
		}

		protected virtual bool IsParentRequired { get { return true; } }

		protected override void OnyxStart()
		{
			if (!m_init)
			{
				FindParent();
			}
			base.OnyxStart();
		}

		protected override void OnyxDestroy()
		{
			if (m_parentSelector != null)
			{
				m_parentSelector.OnSelectedObjectChanged.UnsubscribeSafe<Action>(NotifySelectionChanged);
			}
			base.OnyxDestroy();
		}

		public virtual void FindParent()
		{
			// Set first because the notify call below reads ParentSelector, and this stops it from
			// searching again.
			m_init = true;
			if ((m_parentSelector == null) && (transform != null))
			{
				m_parentSelector = UIWindowManager.FindParentISelectAnObject<T>(transform);
				if (m_parentSelector != null)
				{
					m_parentSelector.OnSelectedObjectChanged.Subscribe(NotifySelectionChanged);
					NotifySelectionChanged();
				}
				else if (IsParentRequired)
				{
					Debug.LogError(string.Format("UIParentSelectorListener '{0}' does not have an ISelectAnObject<{1}> in its parents.", name, typeof(T).Name));
				}
			}
		}

		void NotifySelectionChanged()
		{
			if (ParentSelector != null)
			{
				NotifySelectionChanged(ParentSelector.SelectedObject);
			}
		}

		protected virtual void NotifySelectionChanged(T selection)
		{
		}

		/// <summary>
		/// Finds the nearest ISelectAnObject&lt;T&gt; above the transform, if the selector is not
		/// set yet, subscribes the callback to it and calls the callback once so the caller can
		/// draw the current selection.
		/// </summary>
		public static void FindAndSubscribe(ref ISelectAnObject<T> selector, Transform transform, Action callback, bool required = true)
		{
			if (selector != null)
			{
				return;
			}
			selector = UIWindowManager.FindParentISelectAnObject<T>(transform);
			if (selector != null)
			{
				selector.OnSelectedObjectChanged.Subscribe(callback);
				callback();
			}
			else if (required)
			{
				Debug.LogError(string.Format("'{0}' does not have an ISelectAnObject<{1}> in its parents.", transform.name, typeof(T).Name));
			}
		}
	}
}
