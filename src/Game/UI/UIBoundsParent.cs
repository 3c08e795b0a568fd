/*
 * Computes a bounding box over the widgets beneath this object and feeds it into the layout
 * dependency system. On enable it registers as a dependent of the nearest enclosing bounds parent,
 * and registers its descendant widgets and nested bounds parents as dependents of itself; disable
 * undoes both. When the layout system calls Reposition, the bounds are recalculated, with widgets
 * in Ignore made transparent for the duration so they are excluded. GetBounds computes lazily when
 * nothing has been measured yet.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.UI
{
    /* Allows for bounds for any single object that has child widgets. */

    [ExecuteInEditMode]
    public class UIBoundsParent : UILayoutComponent, IUIContainer
    {
        [Tooltip("If set, defines a widget that is guaranteed to always contain all other widgets under this parent inside its bounds.")]
        [SerializeField]
        [FormerlySerializedAs("BoundedBy")]
        private GameObject m_boundedBy = null;
        /// <summary>
        /// Read-only view of m_boundedBy; when it is set, bounds are measured from that object's
        /// widgets instead of from this object's.
        /// </summary>
        public GameObject BoundedBy
        {
            get { return m_boundedBy; }
        }

        [Tooltip("List of child widgets to exclude from bounds calculations.")]
        public UIWidget[] Ignore;

        private UIBoundsParent m_registeredBoundsParent;
        /// <summary>
        /// Index i matches Ignore[i]; the array is resized to Ignore's length on each calculation.
        /// </summary>
        private float[] m_ignoreWidgetsAlpha; // used for temporarily zeroing out the alpha of the ignored widgets.

        public Bounds Bounds { get; private set; }

        /// <summary>
        /// Whatever changes arrive, dependents are told both size and position may have changed,
        /// since any child change can move or resize the box.
        /// </summary>
        public override DependencyTypeFlags GetOutgoingFlags(DependencyTypeFlags incomingTypes)
        {
            return UILayoutData.DependencySizeAndPosition;
        }

        protected override void OnyxEnable()
        {
            // The search starts at the parent transform so this component does not find itself.
            m_registeredBoundsParent = transform.parent.GetComponentInParent<UIBoundsParent>();
            if (m_registeredBoundsParent)
            {
                IUILayoutExtender.RegisterDependent(this, m_registeredBoundsParent, UILayoutData.DependencySizeAndPosition);
                // Dirtying the enclosing parent makes it remeasure with this nested box included.
                IUILayoutExtender.SetDirty(m_registeredBoundsParent);
            }

            ChildRegistration(transform, false);
            base.OnyxEnable();
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            if (m_registeredBoundsParent)
            {
                IUILayoutExtender.SetDirty(m_registeredBoundsParent);
                IUILayoutExtender.UnregisterDependent(this, m_registeredBoundsParent, UILayoutData.DependencySizeAndPosition);
                m_registeredBoundsParent = null;
            }
            ChildRegistration(transform, true);
        }

        /// <summary>
        /// Walks the hierarchy depth-first. A nested UIBoundsParent is registered but not descended
        /// into, so each widget depends only on its closest bounds parent. Other children are
        /// registered when they are widgets that implement IUILayoutComponent and are not in
        /// Ignore, and their subtrees are visited in either case, even under non-widget objects.
        /// </summary>
        private void ChildRegistration(Transform transform, bool unregister)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform childTransform = transform.GetChild(i);
                UIBoundsParent childContainer = childTransform.GetComponent<UIBoundsParent>();
                if (childContainer)
                {
                    if (unregister)
                    {
                        IUILayoutExtender.UnregisterDependent(childContainer, this, UILayoutData.DependencySizeAndPosition);
                    }
                    else
                    {
                        IUILayoutExtender.RegisterDependent(childContainer, this, UILayoutData.DependencySizeAndPosition);
                    }

                    // Child container will track whatever we want more granularly.
                }
                else
                {                    
                    IUIWidget widget = childTransform.GetComponent<IUIWidget>();
                    // Ignore is only checked for widgets that are UIWidget instances; other
                    // IUIWidget implementations are never excluded here.
                    if (widget != null && !(Ignore != null && (widget as UIWidget) != null && Ignore.Contains(widget as UIWidget)))
                    { 
                        var tag = widget as IUILayoutComponent;
                        if (unregister)
                        {
                            if (tag != null)
                            {
                                IUILayoutExtender.UnregisterDependent(tag, this, UILayoutData.DependencySizeAndPosition);
                            }
                        }
                        else if (tag != null)
                        {
                            IUILayoutExtender.RegisterDependent(tag, this, UILayoutData.DependencySizeAndPosition);
                        }
                    }

                    ChildRegistration(childTransform, unregister);
                }
            }
        }

        public override void Reposition()
        {
            CalculateBounds();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.cyan;
            // Drawing in local space matches CalculateBounds, which measures relative to this
            // transform.
            Gizmos.matrix = transform.localToWorldMatrix;
            Bounds b = Bounds;
            Gizmos.DrawWireCube(b.center, Bounds.size);
        }

        private void CalculateBounds()
        {
            // Zero out the alpha of all the ignored widgets.
            if (Ignore != null && Ignore.Length > 0)
            {
                if (m_ignoreWidgetsAlpha == null)
                {
                    m_ignoreWidgetsAlpha = new float[Ignore.Length];
                }
                else
                {
                    Array.Resize(ref m_ignoreWidgetsAlpha, Ignore.Length);
                }

                // Null entries in Ignore keep their slot but are skipped, so indices stay aligned
                // with the saved alphas.
                for(int i = 0; i < Ignore.Length; ++i)
                {
                    if (Ignore[i])
                    {
                        m_ignoreWidgetsAlpha[i] = Ignore[i].alpha;
                        Ignore[i].alpha = 0.0f;
                    }
                }
            }

            // The result is in this object's local space. With BoundedBy set, only the widgets
            // under BoundedBy are measured, relying on its guarantee to enclose everything else.
            Bounds = m_boundedBy ? NGUIMath.CalculateRelativeWidgetBounds(this, m_boundedBy.transform) : NGUIMath.CalculateRelativeWidgetBounds(this, transform);

            // Restore alpha.
            if (m_ignoreWidgetsAlpha != null)
            {
                for (int i = 0; i < m_ignoreWidgetsAlpha.Length; ++i)
                {
                    if (Ignore[i])
                    { 
                        Ignore[i].alpha = m_ignoreWidgetsAlpha[i];
                    }
                }
            }
        }

        public Bounds GetBounds()
        {
            // A zero size means nothing has been measured yet; if the content itself measures
            // empty, it is recalculated on every call.
            if (Bounds.size == Vector3.zero)
            {
                CalculateBounds();
            }
            return Bounds;
        }
    }
}
