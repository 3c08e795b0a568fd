/*
 * Extension methods that let any IUILayoutComponent query depth, register or unregister dependents
 * and mark itself dirty by forwarding to the layout data object returned by its GetUILayoutData.
 * The flag-based overloads turn a DependencyTypeFlags mask into one forwarded call per selected
 * DependencyType.
 */
using System;
using System.Collections.Generic;

namespace Game.UI
{
    public static class IUILayoutExtender
    {
        public static Int32 GetLayoutDepth(this IUILayoutComponent self, DependencyType type)
        {
            return (self.GetUILayoutData().GetLayoutDepth(type));
        }

        public static void RegisterDependent(this IUILayoutComponent self, IUILayoutComponent layout, DependencyTypeFlags flags)
        {
            for (DependencyType type = DependencyType.Position; type < DependencyType.COUNT; type++)
            {
                // Each type's bit is 1 shifted left by its enum value, so a type whose value is 2
                // maps to flag 4; set bits at or beyond COUNT are never visited and are ignored.
                DependencyTypeFlags flag = (DependencyTypeFlags)(1 << (int)type);

                if ((flag & flags) != 0)
                    self.GetUILayoutData().RegisterDependent(layout, type);
            }
        }
        /// <summary>
        /// Forwards one type directly, with no mask decoding.
        /// </summary>
        public static void RegisterDependent(this IUILayoutComponent self, IUILayoutComponent layout, DependencyType type)
        {
            self.GetUILayoutData().RegisterDependent(layout, type);
        }

        public static void UnregisterDependent(this IUILayoutComponent self, IUILayoutComponent layout, DependencyTypeFlags flags)
        {
            for (DependencyType type = DependencyType.Position; type < DependencyType.COUNT; type++)
            {
                // Same bit mapping as in RegisterDependent, so a mask registered there removes
                // exactly the same types here.
                DependencyTypeFlags flag = (DependencyTypeFlags)(1 << (int)type);

                if ((flag & flags) != 0)
                    self.GetUILayoutData().UnregisterDependent(layout, type);
            }
        }
        public static void UnregisterDependent(this IUILayoutComponent self, IUILayoutComponent layout, DependencyType type)
        {
            self.GetUILayoutData().UnregisterDependent(layout, type);
        }

        /// <summary>
        /// Forwards to the layout data; without arguments it marks every type from depth 0,
        /// recurseHierarchy defaults to true, and debugEdges is optional.
        /// </summary>
        public static void SetDirty(this IUILayoutComponent self, Int32 layoutDepth = 0, DependencyTypeFlags typeFlags = UILayoutData.DependencyAll, Boolean recurseHierarchy = true, HashSet<DependencyEdge> debugEdges = null)
        {
            // All four arguments reach the layout data unchanged.
            self.GetUILayoutData().SetDirty(layoutDepth, typeFlags, recurseHierarchy, debugEdges);
        }

        // This method should not be called outside of the framework
        public static void _UnsetDirty(this IUILayoutComponent self)
        {
            self.GetUILayoutData()._UnsetDirty();
        }
    }
}
