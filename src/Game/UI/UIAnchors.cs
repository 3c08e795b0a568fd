/*
 * Serializable layout records push stored settings onto live NGUI widgets: anchor records copy a
 * side and two offsets onto a UIAnchor, sprite records swap a sprite's pivot, and a CustomLayout
 * tagged with a layout type applies all its sprite records and then all its anchor records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	#region Layout Types
	[Serializable]
	public class AnchorLayout
	{
		public UIAnchor Anchor;
		public UIAnchor.Side Side;
		public Vector2 PixelOffset;
		public Vector2 SelfOffset;

		public void UpdateAnchor()
		{
			// A record with no anchor assigned is skipped, so empty entries in a layout's list are
			// harmless.
			if (Anchor != null)
			{
				Anchor.AnchorSide = Side;
				Anchor.PixelOffset = PixelOffset;
				Anchor.SelfRelativeOffset = SelfOffset;
			}
		}
	}

	[Serializable]
	public class SpriteLayout
	{
		public UISprite Sprite;
		public UIWidget.Pivot Pivot;

		public void UpdateSprite()
		{
			// Only the pivot is meant to change, so the local position read before the swap is
			// written back after it to keep the sprite where it was in its parent.
			if (Sprite != null)
			{
				//Save the sprite position to re-set later
				Vector3 locPos = Sprite.transform.localPosition;
				//Set the sprite pivot
				Sprite.pivot = Pivot;
				//Re-set the sprite position
				Sprite.transform.localPosition = locPos;
			}
		}
	}

	[Serializable]
	public class CustomLayout
	{
		public UICustomLayoutType LayoutType;
		public List<AnchorLayout> AnchorLayouts = new List<AnchorLayout>();
		public List<SpriteLayout> SpriteLayouts = new List<SpriteLayout>();

		public void UpdateLayout()
		{
			// All sprite pivots are set before any anchor is updated.
			for (int i = 0; i < SpriteLayouts.Count; i++)
			{
				SpriteLayouts[i].UpdateSprite();
			}

			for (int i = 0; i < AnchorLayouts.Count; i++)
			{
				AnchorLayouts[i].UpdateAnchor();
			}
		}
    }
	#endregion
}
