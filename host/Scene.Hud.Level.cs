// The HUD part's scene objects for the Level windows: the level-up summary on the character creation window's
// summary page and the companion class choice with its three option buttons (the option picker is the notices').
using System.IO;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		static void BuildHudLevel(TextWriter log)
		{
			// The level-up summary: an element of the creation window's summary page, which tells what the character gained.
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			if (creation != null)
			{
				foreach (UICharacterCreationController page in creation.GetComponentsInChildren<UICharacterCreationController>(true))
				{
					if (page.Type == UICharacterCreationController.ControllerType.Summary)
					{
						AddWired<UILevelUpNotification>(page.gameObject, "LevelUpNotification");
					}
				}
			}
			// The companion class choice: one radio option button a progression table, under the option group.
			UIPartyClassSelection classSelection = TryWire<UIPartyClassSelection>(log, "UIPartyClassSelection");
			if (classSelection != null)
			{
				for (int i = 0; i < classSelection.ButtonOptions.Length; i++)
				{
					classSelection.ButtonOptions[i] = AddWired<UIMultiSpriteImageButton>(classSelection.OptionGroup.gameObject, "Option" + i);
				}
			}
		}
	}
}
