// The HUD part's scene objects for the Ship windows: the ship status window's three modes (crew report, status
// view, cannon orders) with their content and accept button labels, and in the cannon orders one slot a battery,
// each with its fire toggle and ammunition icon, its reload count and its hit chance.
using System.IO;
using Game;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The ship the party starts with (data/exported/design/gamedata/world10), which the window shows.</summary>
		static readonly System.Guid StartingShipID = new System.Guid("00000000-0000-4000-8000-000000010006");

		/// <summary>The accept button's label of each mode, in ShipStatusMode order (-1: no button).</summary>
		static readonly int[] ShipStatusButtonStrings = new int[] { 91002, -1, 91001 };

		static void BuildHudShip(TextWriter log)
		{
			UIShipStatusManager status = HudRoot.GetComponentInChildren<UIShipStatusManager>(true);
			if (status == null)
			{
				return;
			}
			// The ship manager's scene setting: the party's first ship, the one the window shows.
			if (SingletonBehavior<ShipManager>.Instance != null && DataReference.IsNullOrEmpty(SingletonBehavior<ShipManager>.Instance.StartingShip))
			{
				SingletonBehavior<ShipManager>.Instance.StartingShip.ID = StartingShipID;
			}
			UIMultiSpriteImageButton accept = (UIMultiSpriteImageButton)GetField(status, "m_acceptButton");
			accept.TextLabel.gameObject.AddComponent<DatabaseStringLabel>();
			UIShipStatusManager.ModeData[] modes = new UIShipStatusManager.ModeData[ShipStatusButtonStrings.Length];
			for (int i = 0; i < modes.Length; i++)
			{
				GameObject content = new GameObject(((UIShipStatusManager.ShipStatusMode)i).ToString());
				content.SetActive(false);
				content.transform.SetParent(status.Window.transform, false);
				modes[i].ContentParents = new GameObject[] { content };
				modes[i].ButtonLabel = new GUIDatabaseString();
				modes[i].ButtonLabel.StringID = ShipStatusButtonStrings[i];
			}
			SetField(status, "m_modes", modes);
			// The cannon orders: the ammunition the volley uses, and one slot a battery.
			GameObject orders = modes[(int)UIShipStatusManager.ShipStatusMode.FireCannons].ContentParents[0];
			((Component)GetField(status, "m_ammoUseLabel")).transform.SetParent(orders.transform, false);
			foreach (ShipUpgradeSlotType battery in new ShipUpgradeSlotType[] { ShipUpgradeSlotType.CannonsPort, ShipUpgradeSlotType.CannonsStarboard, ShipUpgradeSlotType.CannonsFore, ShipUpgradeSlotType.CannonsAft })
			{
				UIInventoryGridItem slot = AddWired<UIInventoryGridItem>(orders, battery.ToString());
				slot.ShipUpgradeSlot = battery;
				// The fire toggle, whose frame hides while the battery reloads, and the icon of the ammunition it fires.
				GameObject fire = new GameObject("Fire");
				fire.transform.SetParent(slot.transform, false);
				UIShipFireCannonToggle toggle = fire.AddComponent<UIShipFireCannonToggle>();
				GameObject frame = new GameObject("Toggle");
				frame.transform.SetParent(fire.transform, false);
				UIMultiSpriteImageButton button = AddWired<UIMultiSpriteImageButton>(frame, "Button");
				button.IsToggle = true;
				SetField(toggle, "m_button", button);
				SetField(toggle, "m_ammoTypeIcon", AddWired<UISprite>(fire, "AmmoIcon"));
				AddWired<UIShipCannonReloadWidget>(slot.gameObject, "Reload");
				Label<UIShipFireCannonHitChanceLabel>(slot.gameObject, "HitChance");
			}
			log.WriteLine("hud ship: status window with " + modes.Length + " modes");
		}
	}
}
