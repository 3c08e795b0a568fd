using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The in-game HUD's shared pieces: the effects it launches (the level-up effect), which of its
	/// parts are hidden, whether usable objects are highlighted, and the helpers that put icons on
	/// widgets.
	/// </summary>
	public class InGameHUD : SingletonBehavior<InGameHUD>
	{
		[Tooltip("Effect launched on a character that levels up.")]
		public GameObject LevelUpVfx;

		private HUDVisibleFlags m_hiddenFlags = HUDVisibleFlags.None;

		private bool m_highlightActive;

		/// <summary>
		/// Called with the new state when the highlight of usable objects is switched.
		/// </summary>
		public event System.Action<bool> OnHighlightChanged;

		/// <summary>
		/// Triggered when a part of the HUD is shown or hidden.
		/// </summary>
		public readonly OnyxEvent OnHudVisibilityChanged = new OnyxEvent();

		/// <summary>
		/// While set, every usable object shows its icon (the highlight key is held).
		/// </summary>
		public bool HighlightActive
		{
			get
			{
				return m_highlightActive;
			}
			set
			{
				if (m_highlightActive != value)
				{
					m_highlightActive = value;
					if (OnHighlightChanged != null)
					{
						OnHighlightChanged(value);
					}
				}
			}
		}

		/// <summary>
		/// True while none of the parts in the flags is hidden.
		/// </summary>
		public bool GetHudFlagVisible(HUDVisibleFlags flags)
		{
			return (m_hiddenFlags & flags) == 0;
		}

		/// <summary>
		/// Shows an icon (anything with GetSpriteIcon: an IIcon or tooltip content) on the sprite,
		/// or, for an item without an atlas sprite, its picture on the texture. The widget that is
		/// not used is hidden; nothing to show hides both.
		/// </summary>
		public static void SetWidgetIcon(UITexture texture, UISprite sprite, object icon)
		{
			SpriteKey key = SpriteKey.Empty;
			IIcon iconSource = icon as IIcon;
			IAbilityTooltipContent tooltipContent = icon as IAbilityTooltipContent;
			if (iconSource != null)
			{
				key = iconSource.GetSpriteIcon();
			}
			else if (tooltipContent != null)
			{
				key = tooltipContent.GetSpriteIcon();
			}

			if (sprite != null && key.IsValid)
			{
				key.CopyDataToSprite(sprite);
				sprite.alpha = 1f;
				if (texture != null)
				{
					texture.alpha = 0f;
				}
				return;
			}

			Item item = icon as Item;
			Texture picture = (item != null) ? item.IconLargeTexture : null;
			if (texture != null && picture != null)
			{
				texture.mainTexture = picture;
				texture.alpha = 1f;
				if (sprite != null)
				{
					sprite.alpha = 0f;
				}
				return;
			}

			if (sprite != null)
			{
				if (item != null && !string.IsNullOrEmpty(item.IconSmallTexture))
				{
					sprite.spriteName = item.IconSmallTexture;
					sprite.alpha = 1f;
				}
				else
				{
					sprite.alpha = 0f;
				}
			}
			if (texture != null)
			{
				texture.alpha = 0f;
			}
		}

		/// <summary>
		/// The sprite shown over a usable object's collider of the type, in its hovered form while
		/// active; none for None.
		/// </summary>
		public static string GetColliderIcon(ColliderIconType iconType, bool active)
		{
			if (iconType == ColliderIconType.None)
			{
				return string.Empty;
			}
			string spriteName = "collider_icon_" + iconType.ToString().ToLowerInvariant();
			return active ? spriteName + "_active" : spriteName;
		}
	}
}
