/*
 * Fills one UICharacterSheetStatLine clone per attribute in GuiStringTable.AttributeDisplayOrder
 * and gives each clone the attribute data whose enum value matches its index.
 */
using Game.GameData;
using UnityEngine;
using Onyx;

namespace Game.UI
{
	[ClassTooltip("Populates the child for each Attribute in the game.")]
	public class UIAttributesPopulator : UIPopulator
	{
		protected override void OnyxStart()
		{
			base.OnyxStart();

			AttributeType[] attributes = GuiStringTable.AttributeDisplayOrder;

			Populate(attributes.Length);
			for (int i = 0; i < attributes.Length; i++)
			{
				UICharacterSheetStatLine line = ActivateClone<UICharacterSheetStatLine>(i);
				// The clone at index i gets attribute (AttributeType)i, not attributes[i], so the
				// data follows enum order.
				line.SelectedObject = CustomGameDataLookup.GetAttributeGameDataObject((AttributeType)i);
				// Names the object "<position in display order>.<attribute>"; an attribute third
				// in the display order gets a "2." prefix.
				line.gameObject.name = GuiStringTable.AttributeDisplayOrder.IndexOf((AttributeType)i) + "." + line.SelectedObject.ToString();
			}
		}
	}
}
