/*
 * Writes the cannon hit chance for the grid item's upgrade slot into the attached label and
 * attaches the breakdown behind it as a tooltip. The modifier is calculated into a StatBreakdown
 * and clamped, and the clamped value becomes the breakdown total, so the tooltip agrees with the
 * label. The colour shows the cannon's state: clear when it cannot fire, the dark-disabled preset
 * when it can fire but is toggled off, and black otherwise.
 */
using Game.GameData;
using TMPro;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// Populates the attached label with the hit chance of the cannon in the parent Grid Item.
	/// </summary>
	[ClassTooltip("Populates the attached label with the hit chance of the cannon in the parent Grid Item."), RequireComponent(typeof(TextMeshPro))]
	public class UIShipFireCannonHitChanceLabel : UIInventoryGridItemDependentBehavior
	{
		TextMeshPro m_label;
		UITooltipContentTrigger m_tooltipTrigger;

		protected override void Reload(UIInventoryBaseGridItem gridItem)
		{
			base.Reload(gridItem);
			// Without a duel manager nothing can be calculated, so the label keeps its previous
			// text and colour.
			if(!(SingletonBehavior<ShipDuelManager>.Instance))
			{
				return;
			}
			if(m_label == null)
			{
				m_label = GetComponent<TextMeshPro>();
			}
			if(m_tooltipTrigger == null)
			{
				// Looked up or added on the first reload and reused afterwards.
				m_tooltipTrigger = ResourceManager.GetOrAddComponent<UITooltipContentTrigger>(gameObject);
			}
			float chancePercent;
			StatBreakdown breakdown = new StatBreakdown(StringTableType.Gui, 3772);
			// For example, 120 becomes 100 and -5 becomes 0; the "#0" format then rounds to a
			// whole number, so 62.6 shows as 63.
			float displayable = Mathf.Clamp(SingletonBehavior<ShipDuelManager>.Instance.CurrentState.Player.CalculateCannonHitModifier(ParentGridItem.GetShipUpgradeSlotKey(), breakdown),
					0f, 100f); //Clamped between 0 and 100 for display.
			breakdown.Total = displayable;
			chancePercent = displayable;
			m_label.text = GuiStringTable.Format(1277, new object[]{chancePercent.ToString("#0")});
			m_tooltipTrigger.SetTooltipContent(breakdown);
			if (!UISingletonHudWindow<UIShipStatusManager>.Instance.CanFireCannon(ParentGridItem.GetShipUpgradeSlotKey()))
			{
				m_label.color = Color.clear;
			} else if (!UISingletonHudWindow<UIShipStatusManager>.Instance.GetCannonEnabled(ParentGridItem.GetShipUpgradeSlotKey()))
			{
				m_label.color = UIGlobalColor.Instance.Get(PresetColor.DarkDisabled);
			} else
			{
				m_label.color = Color.black;
			}
		}
	}
}
