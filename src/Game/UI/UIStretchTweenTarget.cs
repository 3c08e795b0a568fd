/*
 * Sets a tween's From or To vector from the bounds of the layout container when the layout system
 * calls Reposition. Reposition reads the container bounds and starts from the tween's current
 * vector. It replaces x and y with the container width and height times Ratio unless that axis is
 * disabled, then adds Padding. The result goes to whichever TweenScale and TweenPosition are
 * present, and both can be restarted. The tween references are cached in OnyxAwake and fetched
 * again in OnyxValidate.
 */
namespace Game.UI
{
	using Onyx;
	using UnityEngine;

	[ExecuteInEditMode]
	public class UIStretchTweenTarget : UIContainerLayout
	{
		public enum Target
		{
			From,
			To
		}

		public Vector3 Padding = Vector3.zero;
		public Vector3 Ratio = Vector3.one;
		public Target TargetProperty;

		public bool DisableX;
		public bool DisableY;

		public bool PlayAutomatically;

		private TweenPosition m_tweenPosition;
		private TweenScale m_tweenScale;

		protected override DependencyTypeFlags DependencyType { get { return UILayoutData.DependencySizeAndPosition; } }

		public override DependencyTypeFlags GetOutgoingFlags(DependencyTypeFlags incomingTypes)
		{
			return DependencyTypeFlags.None;
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_tweenPosition = GetComponent<TweenPosition>();
			m_tweenScale = GetComponent<TweenScale>();
		}

		protected override void OnyxValidate()
		{
			base.OnyxValidate();

			m_tweenPosition = GetComponent<TweenPosition>();
			m_tweenScale = GetComponent<TweenScale>();

			this.SetDirty(0, UILayoutData.DependencyAll, true, null);
		}

		public override void Reposition()
		{
			var containerRect = default(Rect);

			// With no container, containerRect stays zero-sized, so each enabled axis becomes only
			// its Padding value.
			if (GenericContainer.IsNotNullGeneric())
			{
				var bounds = GenericContainer.GetBounds();

				containerRect = new Rect(bounds.center - bounds.extents, bounds.size);
			}

			var currentVec = Vector3.zero;

			switch (TargetProperty)
			{
				case Target.From:
					// When a TweenScale exists, its value is read instead of the TweenPosition's.
					currentVec = !m_tweenScale ? m_tweenPosition.from : m_tweenScale.from;
					break;
				case Target.To:
					currentVec = !m_tweenScale ? m_tweenPosition.to : m_tweenScale.to;
					break;
			}

			// Padding is added to all three components, disabled axes included. E.g. a 200x100
			// container with Ratio.x 0.5, DisableY, Padding (10,0,0) and current (1,3,1) gives
			// (110,3,1).
			var newVec = new Vector3(DisableX ? currentVec.x : containerRect.width * Ratio.x, DisableY ? currentVec.y : containerRect.height * Ratio.y, currentVec.z) + Padding;

			switch (TargetProperty)
			{
				case Target.From:
					if (m_tweenScale)
						m_tweenScale.from = newVec;
					if (m_tweenPosition)
						m_tweenPosition.from = newVec;
					break;
				case Target.To:
					if (m_tweenScale)
						m_tweenScale.to = newVec;
					if (m_tweenPosition)
						m_tweenPosition.to = newVec;
					break;
			}

			if (PlayAutomatically)
			{
				if (m_tweenScale)
				{
					// The start point is reset to the current local scale, so the tween runs from
					// where the object is now. With Target.From, this replaces the value just
					// computed.
					m_tweenScale.from = m_tweenScale.transform.localScale;
					m_tweenScale.ResetToStart();
					m_tweenScale.Play(true);
				}
				if (m_tweenPosition)
				{
					m_tweenPosition.from = m_tweenPosition.transform.localPosition;
					m_tweenPosition.ResetToStart();
					m_tweenPosition.Play(true);
				}
			}
		}
	}
}
