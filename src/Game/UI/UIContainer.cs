/*
 * Holds a serialized local-space bounds region and marks itself dirty in the layout system when it
 * is enabled, validated or given new bounds, or when its transform's local scale or position has
 * moved. OnyxLateUpdate compares the transform with cached values each frame and passes only the
 * flags that changed to a single SetDirty call. GetBounds returns the stored center shifted by
 * half a unit on x and y and multiplied by local scale, with the size left unscaled. The gizmo
 * draws the raw stored bounds in the transform's space.
 */
using UnityEngine;

namespace Game.UI
{
	[ClassTooltip("Defines a region in the UI. Can be used as a target for anchors and stretches.")]
	public class UIContainer : UILayoutComponent, IUIContainer
	{
		[SerializeField]
		Bounds Bounds = new Bounds(Vector3.zero, Vector3.one);
		public override bool IsLayout
		{
			get { return false; }
		}
		/// <summary>
		/// Not seeded in OnyxEnable, so it starts at zero and a container with a non-zero local
		/// position reports a Position change on its first late update.
		/// </summary>
		Vector3 m_oldLocalPosition;
		Vector3 m_oldLocalScale;
		public override DependencyTypeFlags IListenFor
		{
			get { return UILayoutData.DependencySizeAndPosition; }
		}
		protected override void OnyxEnable()
		{
			// The scale snapshot is taken right after marking Size dirty, so the first late update
			// does not report the same scale change again.
			this.SetDirty(0, DependencyTypeFlags.Size);
			m_oldLocalScale = transform.localScale;
			base.OnyxEnable();
		}
		protected override void OnyxValidate()
		{
			this.SetDirty(0, UILayoutData.DependencySizeAndPosition);
			base.OnyxValidate();
		}
		protected override void OnyxLateUpdate()
		{
			base.OnyxLateUpdate();
			DependencyTypeFlags updateSizeAndPosition = default(DependencyTypeFlags);
			Transform cachedTransform = transform;
			if(!Onyx.Math.Approximately(cachedTransform.localScale, m_oldLocalScale))
			{
				updateSizeAndPosition |= DependencyTypeFlags.Size;
				m_oldLocalScale = cachedTransform.localScale;
			}
			if(!Onyx.Math.Approximately(cachedTransform.localPosition, m_oldLocalPosition))
			{
				updateSizeAndPosition |= DependencyTypeFlags.Position;
				m_oldLocalPosition = cachedTransform.localPosition;
			}
			// Flags accumulate, so when scale and position both change in one frame a single call
			// marks Size and Position together.
			if(updateSizeAndPosition != 0)
			{
				this.SetDirty(0, updateSizeAndPosition);
			}
		}
		/// <summary>
		/// IsLayout is false and the container only defines a region, so there is nothing of its
		/// own to lay out.
		/// </summary>
		public override void Reposition()
		{
			// Do nothing.
		}
		/// <summary>
		/// Sets a new bounds.
		/// </summary>
		/// <param name="bounds">The new bounds.</param>
		public void SetBounds(Bounds bounds)
		{
			Bounds = bounds;
			this.SetDirty(0, UILayoutData.DependencySizeAndPosition);
		}
		/// <summary>
		/// Gets the container bounds in local space.
		/// </summary>
		/// <returns>The bounds in local space.</returns>
		public Bounds GetBounds()
		{
			// Example: center (1,1,0) and localScale (2,2,1) give (0.5,0.5,0) scaled to (1,1,0);
			// the size is returned unchanged.
			return new Bounds(Vector3.Scale(Bounds.center - new Vector3(0.5f, 0.5f), transform.localScale), Bounds.size);
		}
		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Gizmos.matrix = transform.localToWorldMatrix;
			Gizmos.DrawWireCube(Bounds.center, Bounds.size);
		}
	}
}
