/*
 * Holds two vendor widgets. One writes a label with the vendor's sell or inn rate as a colored
 * percent bonus. The other shows the vendor's store logo texture, hidden when none loads.
 */
using Game.GameData;

namespace Game.UI
{
	using UnityEngine;
	using Onyx;

	[ClassTooltip("Component that populates the attached label with the selected vendor's purchase discount rate.")]
	public class UIVendorDiscountGetter : UIParentSelectorListener<Vendor>
	{
		public enum Mode
		{
			Buy,
			Sell,
			Rooms,
		}

		[SerializeField]
		private Mode m_mode = Mode.Sell;
		/// <summary>
		/// Both colors default to black, so they must be set in the inspector to tell bonuses
		/// apart.
		/// </summary>
		[SerializeField]
		private ColorblindColor m_positiveColor = new ColorblindColor(Color.black, Color.black);
		[SerializeField]
		private ColorblindColor m_negativeColor = new ColorblindColor(Color.black, Color.black);

		private TMPro.TextMeshPro m_label;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_label = GetComponent<TMPro.TextMeshPro>();
		}

		protected override void NotifySelectionChanged(Vendor selection)
		{
			base.NotifySelectionChanged(selection);

			if (selection != null)
			{
				VendorRatesGameData rates = selection.GetRates();

				// update the text with our values
				switch (m_mode)
				{
					// Buy mode leaves the label unchanged.
					case Mode.Buy:
						break;
					case Mode.Sell:
						m_label.text = GuiStringTable.Format(2586, GuiStringTable.GetText(3554),
											GetBonusString(rates.SellMultiplier));
						break;
					case Mode.Rooms:
						m_label.text = GuiStringTable.Format(2586, GuiStringTable.GetText(3555),
										GetBonusString(rates.InnMultiplier));
						break;
					default:
						break;
				}
			}
			else
			{
				m_label.text = string.Empty;
			}
		}

		private string GetBonusString(float multiplier)
		{
			// A multiplier of exactly 1 is white. Above 1 uses the negative color, so 1.2 is
			// colored negative and 0.8 positive.
			return TextTagging.ColorizeText(TextUtils.MultiplierAsPercentBonus(multiplier),
				multiplier != 1.0f ? (multiplier > 1.0f ? m_negativeColor.Get() : m_positiveColor.Get()) : Color.white);
		}
	}

	public class UIVendorLogoGetter : UIParentSelectorListener<Vendor>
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

			if (selection != null && !string.IsNullOrEmpty(selection.GameData.StoreIconPath))
			{
				// A loaded asset that is not a Texture2D becomes null.
				m_texture.mainTexture = ResourceManager.LoadAsset(selection.GameData.StoreIconPath, AssetBundleHint.GUI, false, RootObjectContainer.ContainerType.LocalScene) as Texture2D;
			}
			else
			{
				m_texture.mainTexture = null;
			}

			// The texture is hidden whenever nothing was loaded.
			m_texture.enabled = m_texture.mainTexture != null;
		}
	}
}
