using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Base of the tooltip windows. A tooltip is shown beside an anchor (a widget, an object or a
	/// screen rect) and hidden again; all tooltips hide together through GlobalHide. A tooltip that
	/// was visible a moment ago lets the next one appear without the hover delay
	/// (WasVisibleRecently).
	/// </summary>
	public abstract class UIBaseTooltip : OnyxBehavior
	{
		/// <summary>
		/// Seconds after a hide during which a tooltip still counts as recently visible.
		/// </summary>
		public const float RecentlyVisibleTime = 0.3f;

		private static readonly List<UIBaseTooltip> s_tooltips = new List<UIBaseTooltip>();

		private static float s_lastHideTime = float.NegativeInfinity;

		[Tooltip("The object shown while the tooltip is up; the tooltip's own object when unset.")]
		public GameObject Content;

		[Tooltip("Offset of the tooltip from its anchor.")]
		public Vector3 Offset = new Vector3(16f, -16f, 0f);

		public bool IsVisible { get; private set; }

		/// <summary>
		/// Where the tooltip was last anchored.
		/// </summary>
		public Rect AnchorRect { get; private set; }

		public static bool WasVisibleRecently
		{
			get
			{
				for (int i = 0; i < s_tooltips.Count; i++)
				{
					if (s_tooltips[i].IsVisible)
					{
						return true;
					}
				}
				return Time.unscaledTime - s_lastHideTime < RecentlyVisibleTime;
			}
		}

		protected GameObject ContentObject
		{
			get { return (Content != null) ? Content : gameObject; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			s_tooltips.Add(this);
			if (Content != null)
			{
				Content.SetActive(false);
			}
		}

		protected override void OnyxDestroy()
		{
			s_tooltips.Remove(this);
			base.OnyxDestroy();
		}

		protected void Show(UIWidget anchor)
		{
			Show((anchor != null) ? new Rect(anchor.transform.position, anchor.transform.lossyScale) : new Rect());
		}

		protected void Show(GameObject anchor)
		{
			Show((anchor != null) ? new Rect(anchor.transform.position, Vector2.zero) : new Rect());
		}

		/// <summary>
		/// Shows the tooltip at the anchor's corner plus the offset.
		/// </summary>
		protected virtual void Show(Rect anchor)
		{
			AnchorRect = anchor;
			IsVisible = true;
			ContentObject.SetActive(true);
			transform.position = new Vector3(anchor.xMax, anchor.yMin, transform.position.z) + Offset;
		}

		public virtual void Hide()
		{
			if (IsVisible)
			{
				s_lastHideTime = Time.unscaledTime;
			}
			IsVisible = false;
			if (ContentObject != null)
			{
				ContentObject.SetActive(false);
			}
		}

		/// <summary>
		/// Hides every tooltip.
		/// </summary>
		public static void GlobalHide()
		{
			if (UIAbilityTooltip.IgnoreHide)
			{
				return;
			}
			for (int i = 0; i < s_tooltips.Count; i++)
			{
				if (s_tooltips[i] != null)
				{
					s_tooltips[i].Hide();
				}
			}
		}

		/// <summary>
		/// Shows the content in the shared tooltip beside the widget.
		/// </summary>
		public static void GlobalShowGeneric(UIWidget anchor, IAbilityTooltipContent content)
		{
			UIAbilityTooltip.GlobalShow(anchor, content);
		}

		public static void GlobalShowGeneric(Rect anchor, IAbilityTooltipContent content)
		{
			UIAbilityTooltip.GlobalShow(anchor, null, new IAbilityTooltipContent[] { content });
		}
	}
}
