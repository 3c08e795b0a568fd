/*
 * Lists a crew member's daily upkeep in a label, one line per category whose flag is set: wages as
 * colored money, and food and water as a tinted icon followed by the base amount.
 */
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
	public class UIShipCrewUpkeepGetter : UIParentSelectorListener<ShipCrewMemberData>
	{
		[SerializeField]
		[EnumFlags]
		private UpkeepCategory m_includeCategories = UpkeepCategory.Wages | UpkeepCategory.Food | UpkeepCategory.Water;

		[System.Flags]
		public enum UpkeepCategory
		{
			Wages = 1 << 0,
			Food = 1 << 1,
			Water = 1 << 2
		}

		private TMPro.TextMeshPro m_label;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			m_label = GetComponent<TMPro.TextMeshPro>();
		}

		protected override void NotifySelectionChanged(ShipCrewMemberData selection)
		{
			if (selection == null)
			{
				m_label.text = string.Empty;
			}
			else
			{
				string count = string.Empty;

				// Each set flag adds one line built from the same format string, with the category
				// name and its value.
				if ((m_includeCategories & UpkeepCategory.Wages) != 0)
				{
					count += GuiStringTable.Format(2586, GuiStringTable.GetText(3563), TextTagging.ColorizeText(
										GuiStringTable.FormatMoney(selection.GetDailyWage()), UIGlobalColor.Instance.Get(PresetColor.Money))) + "\n";
				}

				if ((m_includeCategories & UpkeepCategory.Food) != 0)
				{
					count += GuiStringTable.Format(2586, GuiStringTable.GetText(3564),
					TextTagging.ColorizeText(TextTagging.CreateTintedSpriteTag("icon_ship_food"), UIGlobalColor.Instance.Get(PresetColor.Rations)) + selection.BaseFood) + "\n";
				}

				if ((m_includeCategories & UpkeepCategory.Water) != 0)
				{
					count += GuiStringTable.Format(2586, GuiStringTable.GetText(3565),
						TextTagging.ColorizeText(TextTagging.CreateTintedSpriteTag("icon_ship_water"), UIGlobalColor.Instance.Get(PresetColor.Water)) + selection.BaseDrink) + "\n";
				}
				// Trim drops the final newline; with no category selected the label ends up empty.
				m_label.text = count.Trim();			
			}
		}
	}
}
