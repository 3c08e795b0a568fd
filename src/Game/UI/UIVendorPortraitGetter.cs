/*
 * Shows the selected vendor's portrait texture, loaded from the vendor's portrait path into the
 * local scene container. The texture is hidden when there is no vendor, no path, or the asset is
 * not a Texture2D.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UIVendorPortraitGetter : UIParentSelectorListener<Vendor>
	{
		private UITexture m_texture;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_texture = GetComponent<UITexture>();
		}

		protected override void NotifySelectionChanged(Vendor selection)
		{
			base.NotifySelectionChanged(selection);

			if (selection != null && !string.IsNullOrEmpty(selection.GameData.PortraitPath))
			{
				m_texture.mainTexture = ResourceManager.LoadAsset(selection.GameData.PortraitPath, AssetBundleHint.GUI, false, RootObjectContainer.ContainerType.LocalScene) as Texture2D;
			}
			else
			{
				m_texture.mainTexture = null;
			}

			// Enabled only when a texture was loaded, so a failed load hides it rather than
			// showing a stale image.
			m_texture.enabled = m_texture.mainTexture != null;
		}
	}
}
