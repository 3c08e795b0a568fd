// The HUD part's scene objects: the layout manager that repositions dirty layouts, the in-game HUD, the shared
// inventory state and the windows of this part (inventory, journal, tutorial box and notifications, package news
// popup, crafting), each with the child widgets that the UI scene wires into its fields.
// The UI root and window manager are the UI part's (Scene.UI.cs); these windows go under it when it is there.
using System;
using System.IO;
using Game;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The root of the HUD part's windows, under the UI root.</summary>
		public static GameObject HudRoot;

		static partial void BuildHud(Report report, TextWriter log)
		{
			HudRoot = new GameObject("HudRoot");
			HudRoot.SetActive(false);
			if (UIWindowsRoot != null)
			{
				HudRoot.transform.SetParent(UIWindowsRoot.transform, false);
			}
			if (UILayoutManager.Instance == null)
			{
				AddWired<UILayoutManager>(HudRoot, "UILayoutManager");
			}
			// The world map's state, which the world map's icons read; the scene holds one if no other part brought it.
			if (SingletonBehavior<WorldMap>.Instance == null)
			{
				CreateManager<WorldMap>("WorldMap");
			}
			// The in-game HUD and its manager.
			if (SingletonBehavior<InGameHUD>.Instance == null)
			{
				TryWire<InGameHUD>(log, "InGameHUD");
			}
			TryWire<InGameUIManager>(log, "InGameUIManager");
			TryWire<UIGlobalInventory>(log, "UIGlobalInventory");
			UIInventoryManager inventory = TryWire<UIInventoryManager>(log, "UIInventoryManager");
			if (inventory != null)
			{
				// The paperdoll's equipment panel and weapon-set panel, which the window finds among its children.
				AddWired<UIInventoryEquipment>(inventory.gameObject, "Equipment");
				AddWired<UIInventoryWeaponSetManager>(inventory.gameObject, "WeaponSets");
			}
			UIJournalManager journal = TryWire<UIJournalManager>(log, "UIJournalManager");
			if (journal != null)
			{
				// The tutorial pages of the journal, cloned from their page template.
				UIJournalTutorial tutorial = AddWired<UIJournalTutorial>(journal.gameObject, "Tutorial");
				tutorial.RootPage.gameObject.SetActive(false);
			}
			// The tutorial box and the list of tutorial notifications waiting to be read.
			TryWire<UITutorialBox>(log, "UITutorialBox");
			UITutorialNotificationManager notifications = TryWire<UITutorialNotificationManager>(log, "UITutorialNotificationManager");
			if (notifications != null)
			{
				notifications.NotificationGrid.RootPopulatedObject = Template<UITutorialNotificationGridItem>(notifications.NotificationGrid.gameObject, "NotificationItem");
			}
			// The new-game bonus picking (the picked bonuses, the bonus grid and its description).
			if (SingletonBehavior<NewGameBonusManager>.Instance == null)
			{
				CreateManager<NewGameBonusManager>("NewGameBonusManager");
			}
			UINewGameBonusManager bonuses = TryWire<UINewGameBonusManager>(log, "UINewGameBonusManager");
			if (bonuses != null)
			{
				GameObject grid = new GameObject("BonusGrid");
				grid.transform.SetParent(bonuses.transform, false);
				GameObject item = Template<UINewGameBonusGridItem>(grid, "BonusItem");
				// The frame's background sprite, which shows whether the bonus is affordable or picked.
				GameObject background = new GameObject("Background");
				background.transform.SetParent(item.GetComponent<UINewGameBonusGridItem>().FrameButton.transform, false);
				background.AddComponent<UISprite>();
				grid.AddComponent<UINewGameBonusItemGrid>().RootPopulatedObject = item;
			}
			// The news of the packages for sale, shown in the package popup (which starts closed).
			TryWire<UINewsManager>(log, "UINewsManager");
			UIPackagePopup popup = TryWire<UIPackagePopup>(log, "UIPackagePopup");
			if (popup != null)
			{
				popup.Root.SetActive(false);
			}
			// The ship status window, which takes the ship duel orders (cannons, ammo type, accept).
			TryWire<UIShipStatusManager>(log, "UIShipStatusManager");
			// The crafting window: its recipe list, one entry a recipe cloned from the template, and its craft button.
			UICraftingManager crafting = TryWire<UICraftingManager>(log, "UICraftingManager");
			if (crafting != null)
			{
				Wire(crafting.RecipeList.Table.RootItem, 1);
			}
			BuildHudLevel(log);
			BuildHudNotices(log);
			BuildHudRoll(log);
			BuildHudStore(log);
			BuildHudJournal(log);
			BuildHudShip(log);
			BuildHudInteraction(log);
			HudRoot.SetActive(true);
			log.WriteLine("hud: layout manager and " + HudRoot.GetComponentsInChildren<UIHudWindow>(true).Length + " window(s)");
		}

		/// <summary>
		/// A wired window; one that fails to wake is told and left out, so the rest of the scene still builds.
		/// </summary>
		static T TryWire<T>(TextWriter log, string name) where T : Component
		{
			try
			{
				return AddWired<T>(HudRoot, name);
			}
			catch (Exception e)
			{
				log.WriteLine("hud: " + name + " failed: " + e.GetType().Name + ": " + e.Message);
				return null;
			}
		}
	}
}
