/*
 * Abstract base for components driven by the layout dependency system. Each component holds its
 * own UILayoutData, which is marked dirty on enable, and subclasses supply Reposition. By default
 * a component listens for no dependency types and passes incoming types straight through to its
 * dependents. A static cache of comparisons, one per DependencyType, lets callers order components
 * by layout depth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Onyx;

namespace Game.UI
{
    [ExecuteInEditMode]
    public abstract class UILayoutComponent : OnyxBehavior, IUILayoutComponent
    {
        private UILayoutData m_layoutData = new UILayoutData();

        public virtual bool IsLayout
        {
            get
            {
                return GetUILayoutData().IsLayout;
            }
        }

        public virtual DependencyTypeFlags IListenFor
        {
            get
            {
                return DependencyTypeFlags.None;
            }
        }

        public virtual DependencyTypeFlags GetOutgoingFlags(DependencyTypeFlags incomingTypes)
        {
            return incomingTypes;
        }

        protected override void OnyxEnable()
        {
            GetUILayoutData().SetDirty();
            base.OnyxEnable();
        }

        [ContextMenu("Set Layout Dirty")]
        protected void SetDirtyFromInspector()
        {
            IUILayoutExtender.SetDirty(this);
        }

        public UILayoutData GetUILayoutData()
        {
            // SourceBehaviour is reassigned on every access so the data always points back at this
            // component.
            if (m_layoutData != null)
            {
                m_layoutData.SourceBehaviour = this;
            }
            return m_layoutData;
        }

        public abstract void Reposition();

        private static Dictionary<DependencyType, Comparison<IUILayoutComponent>> s_getLayoutDepthPredicates = DictionaryHelper.CreateWithEnumKey<DependencyType, Comparison<IUILayoutComponent>>();
        public static Comparison<IUILayoutComponent> GetLayoutDepthComparison(DependencyType type)
        {
            Comparison<IUILayoutComponent> getLayoutDepthPredicate;
            if (!s_getLayoutDepthPredicates.TryGetValue(type, out getLayoutDepthPredicate))
            {
                // Sorts ascending by layout depth for the given type; a component without layout
                // data counts as -1 and sorts first. Example: depths 2 and 5 compare as negative,
                // so the depth-2 component comes first.
                getLayoutDepthPredicate = (IUILayoutComponent a, IUILayoutComponent b) =>
                {
                    UILayoutData aLayoutData = a.GetUILayoutData();
                    UILayoutData bLayoutData = b.GetUILayoutData();
                    int aLayoutDepth = aLayoutData == null ? -1 : aLayoutData.GetLayoutDepth(type);
                    int bLayoutDepth = bLayoutData == null ? -1 : bLayoutData.GetLayoutDepth(type);
                    return aLayoutDepth.CompareTo(bLayoutDepth);
                };

                // Each DependencyType gets a single delegate, built on first request and reused
                // afterward.
                s_getLayoutDepthPredicates[type] = getLayoutDepthPredicate;
            }

            return getLayoutDepthPredicate;
        }
    }
}
