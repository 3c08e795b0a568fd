/*
 * Checks HUD and window components by building their object trees in code, as a scene file would
 * hold them, then running frames and reading the results. Child parents a new object in place and
 * SetField fills serialized fields by reflection, together doing what a scene's authored setup
 * would. Covered are the layout manager's deferred repositioning, tree node placement and
 * connecting lines, the journal's quest list and search, crafting, world map icons, the package
 * news popup, tutorials, equipping from the party grid and the new game bonus grid.
 */
using System.Reflection;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class HudWindowTests
	{
		static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			// Passing false keeps the local transform at its defaults instead of adjusting it for
			// the parent's placement.
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		static void SetField(object target, string name, object value)
		{
			// Searches public and non-public instance fields; if no field has that name GetField
			// returns null and the call throws.
			target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		/// <summary>A node template: its own content (one widget of the given width) and its lines populator.</summary>
		static GameObject NodeTemplate(GameObject tree, float width)
		{
			GameObject template = Child(tree, "Node");
			UITreeNode node = template.AddComponent<UITreeNode>();
			GameObject content = Child(template, "Content");
			UIBoundsParent bounds = content.AddComponent<UIBoundsParent>();
			GameObject widget = Child(content, "Widget");
			widget.AddComponent<UISprite>();
			// The widget's size comes from its scale, width by 20.
			widget.transform.localScale = new Vector3(width, 20f, 1f);
			GameObject lines = Child(template, "Lines");
			UITreeLinesPopulator populator = lines.AddComponent<UITreeLinesPopulator>();
			GameObject line = Child(lines, "Line");
			UITreeLine treeLine = line.AddComponent<UITreeLine>();
			treeLine.ActiveLine = Child(line, "Active");
			treeLine.DeactiveLine = Child(line, "Deactive");
			// The line under the populator is its clone source and is kept inactive, so only
			// copies count as active children in the tree test.
			populator.RootPopulatedObject = line;
			line.SetActive(false);
			// Private fields from which the node reads its content bounds, lines populator and
			// line receiver.
			SetField(node, "m_selfContent", bounds);
			SetField(node, "m_lines", populator);
			SetField(node, "m_linesReciever", Child(template, "Reciever").transform);
			return template;
		}

		[Fact]
		public void LayoutManagerRepositionsDirtyLayoutInLateUpdate()
		{
			TestScene.Boot();
			Assert.NotNull(UILayoutManager.Instance);
			GameObject parent = Child(new GameObject("Panel"), "Bounds");
			UIBoundsParent bounds = parent.AddComponent<UIBoundsParent>();
			GameObject widget = Child(parent, "Widget");
			widget.AddComponent<UISprite>();
			// The sprite's bounds follow its scale, so after one frame the parent's bounds are 40
			// wide.
			widget.transform.localScale = new Vector3(40f, 10f, 1f);
			TestScene.Frames(1);
			Assert.Equal(40f, bounds.Bounds.size.x, 3);

			widget.transform.localScale = new Vector3(90f, 10f, 1f);
			// SetDirty only marks the bounds; their size stays 40 until a frame's late update
			// repositions them and clears the mark.
			IUILayoutExtender.SetDirty(bounds);
			Assert.True(UILayoutManager.IsDirty(bounds));
			Assert.Equal(40f, bounds.Bounds.size.x, 3);
			TestScene.Frames(1);
			Assert.False(UILayoutManager.IsDirty(bounds));
			Assert.Equal(90f, bounds.Bounds.size.x, 3);
		}

		[Fact]
		public void TreePlacesChildrenBelowAndLinesToThem()
		{
			TestScene.Boot();
			GameObject treeObject = new GameObject("Tree");
			UITree tree = treeObject.AddComponent<UITree>();
			// The node template is cloned by each AddNode; one frame runs so the tree's components
			// have started.
			tree.RootPopulatedObject = NodeTemplate(treeObject, 50f);
			TestScene.Frames(1);

			UITreeNode root = tree.AddNode(null, 0);
			UITreeNode left = tree.AddNode(root, 1);
			UITreeNode right = tree.AddNode(root, 2);
			// A second root with index 0 starts a separate subtree.
			UITreeNode second = tree.AddNode(null, 0);
			// Reposition lays the tree out at once, with no frame run.
			tree.Reposition();

			// Children stack below their parent, left at -70 and right at -140, and right sits
			// more than the 50 node width to the right of left.
			Assert.Equal(-70f, left.transform.localPosition.y, 3);
			Assert.Equal(-140f, right.transform.localPosition.y, 3);
			Assert.True(right.transform.localPosition.x > left.transform.localPosition.x + 50f);
			// Only a node with children gets active lines, one per child.
			Assert.Equal(2, root.Lines.ActiveChildCount);
			Assert.Equal(0, left.Lines.ActiveChildCount);
			// The second subtree is pushed right of the first, by at least the subtree padding.
			Assert.True(second.transform.localPosition.x >= root.RelativeBounds.Right + tree.SubtreePadding);
		}
	
		[Fact]
		public void JournalListsStartedQuestsAndSearchesThem()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			UIJournalManager journal = UIJournalManager.Instance;
			System.Guid ferry = new System.Guid("00000000-0000-4000-8000-000000011201");
			// Before any quest is started the list is empty.
			journal.RefreshItems();
			Assert.Empty(journal.VisibleQuests);

			QuestManager.Instance.StartQuest(ferry, 0);
			// Changing to the Quests screen rebuilds the list, which now holds the started quest.
			journal.ChangeScreen(UIJournalManager.JournalScreen.Quests);
			Assert.Single(journal.VisibleQuests);
			Assert.Equal(ferry, journal.VisibleQuests[0].ID);

			// The search reads the quest's text as the player sees it, not its file's name.
			journal.FilterManager.InputField.onSubmit.Invoke("script_ferry");
			Assert.Empty(journal.VisibleQuests);
			journal.FilterManager.InputField.onSubmit.Invoke("STRAIT");
			Assert.Single(journal.VisibleQuests);
			// Back on Quests from another screen, the field shows the search that still filters the list.
			journal.ChangeScreen(UIJournalManager.JournalScreen.Bestiary);
			journal.ChangeScreen(UIJournalManager.JournalScreen.Quests);
			Assert.Equal("STRAIT", journal.FilterManager.InputField.text);
			Assert.Single(journal.VisibleQuests);
		}
	
		[Fact]
		public void CraftingWindowMakesTheSelectedRecipe()
		{
			TestScene.Boot();
			TestScene.Frames(3);
			PlayerInventory inventory = GameState.PlayerCharacter.Inventory;
			ItemGameData herb = ResourceManager.GetGameDataObject<ItemGameData>(new System.Guid("00000000-0000-4000-8000-000000000061"));
			ItemGameData potion = ResourceManager.GetGameDataObject<ItemGameData>(new System.Guid("00000000-0000-4000-8000-000000000062"));
			UICraftingManager crafting = UICraftingManager.Instance;
			// Opening the window selects a recipe whose label shows the recipe's name in the
			// selected colour.
			Assert.True(crafting.ShowWindow());
			UICraftingRecipe recipe = crafting.RecipeList.SelectedRecipe;
			Assert.Equal(recipe.Recipe.GetName(), recipe.Label.text);
			Assert.Equal(crafting.ColorSelected, recipe.Label.color);

			// Without money nothing is made; with the cost and the ingredients, the potion is.
			inventory.Money = 0;
			// SendMessage calls OnClick on the button object's components, as a click in the
			// interface would.
			crafting.CreateButton.gameObject.SendMessage("OnClick");
			Assert.Equal(0, (int)PartyManager.Instance.GetPartyItemCount(potion));
			// With 25 money and two herbs one potion is made and money falls to 15, a cost of 10.
			inventory.Money = 25;
			inventory.AddItems(herb, 2);
			crafting.CreateButton.gameObject.SendMessage("OnClick");
			Assert.Equal(1, (int)PartyManager.Instance.GetPartyItemCount(potion));
			Assert.Equal(15, (int)inventory.Money);
		}

		[Fact]
		public void WorldMapIconLockedUntilItsMapIsUnlocked()
		{
			TestScene.Boot();
			// Passing true includes inactive objects in the search.
			UIWorldMapIcon icon = System.Array.Find(UnityEngine.Object.FindObjectsOfType<UIWorldMapIcon>(true), i => i.MapType == Game.GameData.MapType.Harbor);
			UIMultiSpriteImageButton button = icon.GetComponent<UIMultiSpriteImageButton>();
			WorldMap worldMap = Onyx.SingletonBehavior<WorldMap>.Instance;
			TestScene.Frames(1);
			// Before unlocking, the harbour icon's button looks disabled and takes no clicks.
			Assert.True(button.AppearDisabled);
			Assert.False(button.enabled);

			// The change shows only after the next frame.
			worldMap.SetVisibility(icon.MapData, Game.GameData.MapVisibilityType.Unlocked);
			TestScene.Frames(1);
			Assert.False(button.AppearDisabled);
			// The map the party stands on is shown but cannot be travelled to.
			Assert.Equal(icon.MapData != GameState.Instance.CurrentMap, button.enabled);
		}
	
		[Fact]
		public void PackagePopupShowsUnreadNewsOfUnownedPackage()
		{
			TestScene.Boot();
			// Deleting the stored key of read packages leaves their news unread, so the popup has
			// something to show.
			PlayerPrefs.DeleteKey(UINewsManager.ReadPackagesKey);
			TestScene.Frames(1);
			UIPackagePopup popup = UIPackagePopup.Instance;
			// The popup shows news of a package that is not owned, so that precondition is checked
			// first.
			Assert.False(GameUtilities.HasPackage(Game.GameData.ProductPackage.LAXA));
			Assert.True(popup.Root.activeSelf);
			Assert.Equal("New adventures await", popup.NewsTitle.text);

			// Closing through the listener marks the news read, after which no unread news is left
			// to show.
			UIEventListener.Get(popup.CloseButton).onClick(popup.CloseButton.gameObject);
			Assert.False(popup.Root.activeSelf);
			Assert.True(UINewsManager.Instance.IsRead(UINewsManager.Instance.Packages[0]));
			Assert.False(UINewsManager.Instance.ShowNewestUnread());
		}
	
		[Fact]
		public void JournalTutorialLoadsItsPages()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			// Passing true finds the tutorial even on an inactive object.
			UIJournalTutorial tutorial = UIJournalManager.Instance.GetComponentInChildren<UIJournalTutorial>(true);
			Game.GameData.TutorialGameData data = ResourceManager.GetGameDataObject<Game.GameData.TutorialGameData>(new System.Guid("00000000-0000-4000-8000-000000014001"));
			// Load builds one page per display entry, and only the second page carries an active
			// image.
			tutorial.Load(data);
			UIJournalTutorialPage[] pages = tutorial.Table.GetComponentsInChildren<UIJournalTutorialPage>();
			Assert.Equal(2, pages.Length);
			Assert.Same(data.Display[1], pages[1].Page);
			Assert.False(pages[0].Image.gameObject.activeSelf);
			Assert.True(pages[1].Image.gameObject.activeSelf);

			// Loading null clears each page's data but keeps the page objects.
			tutorial.Load(null);
			Assert.Null(pages[0].Page);
			Assert.Null(pages[1].Page);
		}
	
		[Fact]
		public void TriggeredTutorialQueuesOneNotificationOnce()
		{
			TestScene.Boot();
			TestScene.Frames(1);
			Game.GameData.TutorialGameData data = ResourceManager.GetGameDataObject<Game.GameData.TutorialGameData>(new System.Guid("00000000-0000-4000-8000-000000014001"));
			UITutorialNotificationManager notifications = UITutorialNotificationManager.Instance;
			// Tutorials wait until the first map has loaded.
			for (int i = 0; i < 120 && GameState.IsLoading; i++)
			{
				// One frame at a time; the loop stops at 120 so a load that never ends fails the
				// asserts below instead of hanging.
				TestScene.Frames(1);
			}
			// The first trigger queues a notification; a second trigger of the same tutorial is
			// refused and adds nothing.
			Assert.True(TutorialManager.Instance.TriggerTutorial(data, true));
			Assert.False(TutorialManager.Instance.TriggerTutorial(data, true));
			Assert.Single(notifications.Notifications);
			Assert.Equal(1, notifications.NotificationGrid.ActiveChildCount);

			// Dismissing the notification removes its grid entry.
			notifications.DismissTutorial(notifications.Notifications[0]);
			Assert.Equal(0, notifications.NotificationGrid.ActiveChildCount);
		}
	
		[Fact]
		public void EquipFromPartyGridMovesItemToEquipmentSlot()
		{
			Host.Start.Report report = TestScene.Boot();
			UIInventoryManager window = UIInventoryManager.Instance;
			// As a scene file holds them: the grid and its slot are woken together.
			GameObject gridObject = Child(window.gameObject, "PartyGrid");
			// The grid object is inactive while its components are added, so their Awake runs
			// together when it is activated.
			gridObject.SetActive(false);
			UIInventoryGridItem partySlot = Child(gridObject, "Slot").AddComponent<UIInventoryGridItem>();
			UIInventoryItemGrid grid = gridObject.AddComponent<UIInventoryItemGrid>();
			gridObject.SetActive(true);
			TestScene.Frames(1);
			// Selects the player as the party member the window works on.
			UIGlobalSelectAPartyMember.Instance.SelectedObject = report.Player.GetComponent<CharacterStats>();
			// A one-handed weapon, in a party inventory of its own.
			PlayerInventory inventory = report.Player.GetComponent<PlayerInventory>();
			// Iterates a copy because removing from the inventory while enumerating it would break
			// the enumeration.
			foreach (Item old in new System.Collections.Generic.List<Item>(inventory))
			{
				inventory.RemoveItem(old);
			}
			inventory.AddItems(ResourceManager.GetGameDataObject<Game.GameData.ItemGameData>(new System.Guid("00000000-0000-4000-8000-000000014002")), 1);
			// The single item fills the grid's slot.
			grid.LoadInventory(inventory);
			Equippable item = (Equippable)partySlot.Item;
			UIInventoryGridItem equipSlot = Child(window.Equipment.gameObject, "EquipSlot").AddComponent<UIInventoryGridItem>();
			// The equipment slot takes the weapon's preferred slot, and after Reload it starts
			// empty.
			equipSlot.EquipmentSlot = item.GetPreferredSlot();
			window.Equipment.Reload();
			Assert.True(equipSlot.IsEmpty);

			// TryEquipFrom empties the grid slot, and after Reload the equipment slot holds the
			// same item instance.
			Assert.True(window.TryEquipFrom(partySlot));
			Assert.True(partySlot.IsEmpty);
			window.Equipment.Reload();
			Assert.Same(item, equipSlot.Item);
		}
	
		[Fact]
		public void NewGameBonusGridOffersOnlyWhatThePointsCover()
		{
			TestScene.Boot();
			TestScene.Frames(2);
			UINewGameBonusGridItem[] items = UINewGameBonusManager.Instance.GetComponentsInChildren<UINewGameBonusGridItem>();
			Assert.Equal(2, items.Length);
			// Items are told apart by their cost labels: the free one is clickable, the one
			// costing 3 is not.
			UINewGameBonusGridItem free = System.Array.Find(items, i => i.CostLabel.text == "0");
			UINewGameBonusGridItem costly = System.Array.Find(items, i => i.CostLabel.text == "3");
			Assert.True(free.FrameButton.enabled);
			Assert.False(costly.FrameButton.enabled);

			// The toggle is set before OnClick, as a click on the frame would leave it.
			free.FrameButton.SetToggleState(true);
			free.OnClick(free.gameObject);
			Assert.Single(NewGameBonusManager.Instance.SelectedBonuses);
			// After the free pick, adding the bonus group is refused.
			Assert.False(NewGameBonusManager.Instance.AddBonus(ResourceManager.GetGameDataObject<Game.GameData.NewGameBonusGroupGameData>(new System.Guid("00000000-0000-4000-8000-000000014004"))));
		}
	}
}
