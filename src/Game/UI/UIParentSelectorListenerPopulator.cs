/*
 * Base for UI populators that follow an ISelectAnObject of T found among their parent transforms.
 * On start, or on first access of ParentSelector, it looks up that selector once, subscribes to
 * its change event and passes the current selection to the virtual NotifySelectionChanged. Later
 * changes arrive through the same method, and the subscription is removed on destroy. If no
 * selector is found, an error is logged when a parent is required, and the subclass gets no
 * selection callback.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public abstract class UIParentSelectorListenerPopulator<T> : UIPopulator
    {
        ISelectAnObject<T> m_parentSelector;
        bool m_init;

        protected ISelectAnObject<T> ParentSelector
        {
            get
            {
                if (!m_init)
                {
                    FindParent();
                }
                return m_parentSelector;
            }
        }

        /// <summary>
        /// Null when the parent selector does not also implement IMultiselectCharacters.
        /// </summary>
        protected IMultiselectCharacters ParentMultiselector
        {
            get
            {
                return ParentSelector as IMultiselectCharacters;
            }
        }

        /// <summary>
        /// Subclasses override this to false to skip the error log when no parent selector exists.
        /// </summary>
        protected virtual bool IsParentRequired { get { return true; } }

        protected override void OnyxStart()
        {
            FindParent();
            base.OnyxStart();
        }

        protected override void OnyxDestroy()
        {
            if (m_parentSelector != null)
            {
                m_parentSelector.OnSelectedObjectChanged.UnsubscribeSafe<System.Action>(NotifySelectionChanged);
            }
            base.OnyxDestroy();
        }

        public void FindParent()
        {
            // Set before the lookup so that ParentSelector, which is read inside the notification
            // below, does not re-enter FindParent.
            m_init = true;
            // A found selector is kept, so later calls such as the one in OnyxStart do not
            // subscribe a second time.
            if ((m_parentSelector == null) && (transform != null))
            {
                m_parentSelector = UIWindowManager.FindParentISelectAnObject<T>(transform);
                if (m_parentSelector != null)
                {
                    m_parentSelector.OnSelectedObjectChanged.Subscribe(NotifySelectionChanged);
                    // Fires right after subscribing so the subclass sees the selection that
                    // already exists, not only later changes.
                    NotifySelectionChanged();
                }
                else
                {
                    if (IsParentRequired)
                    {
                        Debug.LogError(string.Format("UIParentSelectorListener '{0}' does not have an ISelectAnObject<{1}> in its parents.", name, typeof(T).Name));
                    }
                    // With no selector this call ends at the null check, so it produces no
                    // callback.
                    NotifySelectionChanged();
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
    }
}
