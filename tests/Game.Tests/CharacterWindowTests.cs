/*
 * Drives the game's UI windows end to end in a booted scene. Each test calls TestScene.Boot, then
 * acts as a player would by sending OnClick, invoking input field events or calling window
 * methods, and asserts on the game state that follows. Small helpers look up game data by a
 * numbered GUID, find ability bar buttons by action, and collect the components of the current
 * creation page. OpenPresetCopy and OpenAbilityPage bring the behaviour editor and the character
 * creation to a known starting page. The scene and its manager singletons are shared by the
 * process, so every test boots first, and many run frames with TestScene.Frames before asserting.
 */
using System.IO;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tests share no fields: each one reaches its windows through the managers' static
	/// Instance properties after booting, and they rely on running one at a time, as the assembly
	/// attribute sets.
	/// </summary>
	public class CharacterWindowTests
	{
		/// <summary>
		/// The GUID is a fixed prefix followed by the id padded to twelve digits. For example, id
		/// 7020 gives 00000000-0000-4000-8000-000000007020, and ResourceManager is asked for the
		/// object of type T with that id. A negative id or one longer than twelve digits makes a
		/// malformed string, and the Guid constructor throws FormatException.
		/// </summary>
		private static T Data<T>(int id) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject<T>(new System.Guid("00000000-0000-4000-8000-" + id.ToString("D12")));
		}

		/// <summary>
		/// Calls the OnClick handlers on the button's GameObject through Unity's SendMessage, as a
		/// UI click would, without needing input events.
		/// </summary>
		private static void Click(UIMultiSpriteImageButton button)
		{
			button.SendMessage("OnClick");
		}

		[Fact]
		public void WindowManagerSuspendsOthersAndBringsThemBack()
		{
			// Opening the AI customizer over the open sheet suspends the sheet. The window manager
			// still counts the sheet as active, but its window object is hidden, and the
			// customizer becomes the front window.
			TestScene.Boot();
			UICharacterSheetManager sheet = UICharacterSheetManager.Instance;
			UIAiCustomizerManager customizer = UIAiCustomizerManager.Instance;
			Assert.False(sheet.Window.activeSelf);
			Assert.True(sheet.ShowWindow());
			Assert.True(sheet.Window.activeSelf);
			Assert.True(customizer.ShowWindowScripted(true));
			Assert.True(sheet.IsSuspended);
			Assert.False(sheet.Window.activeSelf);
			Assert.Same(customizer, UIWindowManager.Instance.FrontWindow);
			Assert.True(UIWindowManager.Instance.IsWindowActive(typeof(UICharacterSheetManager)));

			// Hiding the front window resumes the suspended sheet: its object is active again and
			// it is front once more. Hiding the sheet then leaves no window showing.
			Assert.True(customizer.HideWindow());
			Assert.True(sheet.IsVisible);
			Assert.True(sheet.Window.activeSelf);
			Assert.Same(sheet, UIWindowManager.Instance.FrontWindow);
			sheet.HideWindow();
			Assert.False(UIWindowManager.Instance.AnyWindowShowing());
		}

		[Fact]
		public void BehaviorEditorCopiesRenamesSavesAndRemoves()
		{
			TestScene.Boot();
			// Reloading the presets and running one frame leaves the editor with a single
			// behaviour to start from, as the grid count of 1 checks.
			TestScene.ReloadPresetAIBehaviors();
			TestScene.Frames(1);
			UIAIBehaviorEditor editor = UIAIBehaviorEditor.Instance;
			Assert.True(editor.ShowWindow());
			CustomAIBehavior preset = editor.GetCurrentBehavior();
			// A preset is read only: CanEdit is false, and the rename button stays hidden until an
			// editable copy is current.
			Assert.False(preset.CanEdit);
			Assert.Equal(1, editor.CustomBehaviorsGrid.ActiveChildCount);
			Assert.False(editor.RenameBehaviorButton.gameObject.activeSelf);

			// CopyBehavior makes an editable copy current and lists it as a second row. The
			// conditional action set grid is rebuilt with one row per set of the copy.
			editor.CopyBehavior(preset);
			CustomAIBehavior copy = editor.GetCurrentBehavior();
			Assert.NotSame(preset, copy);
			Assert.Equal(2, editor.CustomBehaviorsGrid.ActiveChildCount);
			Assert.Equal(copy.ConditionalActionSets.Count, editor.ConditionalActionSetGrid.ActiveChildCount);
			Assert.True(editor.RenameBehaviorButton.gameObject.activeSelf);

			// The name typed into the rename popup's field is applied only on Accept. It goes to
			// the behaviour object and to the name label, and the copy stays current.
			Click(editor.RenameBehaviorButton);
			editor.RenameWindow.InputField.text = "Guard";
			Click(editor.RenameWindow.ButtonAccept);
			Assert.Equal("Guard", copy.Name);
			Assert.Equal("Guard", editor.CurrentBehaviorNameLabel.text);
			Assert.Same(copy, editor.GetCurrentBehavior());

			// Closing regenerates the trees, saves the editable behaviour and brings back the customizer.
			copy.GeneratedDecisionTree = null;
			Assert.True(editor.HideWindow());
			Assert.NotNull(copy.GeneratedDecisionTree);
			// Assert.Single fails on zero or several files. The save folder must therefore hold
			// only this save, named with the new name and the class in brackets.
			Assert.StartsWith("Guard (Fighter)", Path.GetFileName(Assert.Single(Directory.GetFiles(CustomAIBehaviorManager.AISaveFolder))));
			Assert.True(UIAiCustomizerManager.Instance.Visible);

			editor.ShowWindow();
			// Removing the current copy falls back to the preset, deletes the saved file and
			// leaves the manager with one behaviour.
			editor.RemoveBehavior(copy);
			Assert.Same(preset, editor.GetCurrentBehavior());
			Assert.Empty(Directory.GetFiles(CustomAIBehaviorManager.AISaveFolder));
			Assert.Single(CustomAIBehaviorManager.CustomAIBehaviors);
		}

		/// <summary>
		/// Opens the AI editor on a copy of the first preset and gives the row of its first conditional action set.
		/// </summary>
		private static UIBehaviorConditionalActionSetGridItem OpenPresetCopy(out UIAIBehaviorEditor editor)
		{
			TestScene.Boot();
			TestScene.ReloadPresetAIBehaviors();
			TestScene.Frames(1);
			editor = UIAIBehaviorEditor.Instance;
			editor.ShowWindow();
			// The copy is made from whatever is current after ShowWindow, which after the reload
			// is the preset. GetClone(0) is the first row of the copy's set grid, so callers need
			// the copy to have at least one set.
			editor.CopyBehavior(editor.GetCurrentBehavior());
			return editor.ConditionalActionSetGrid.GetClone(0).GetComponent<UIBehaviorConditionalActionSetGridItem>();
		}

		[Fact]
		public void BehaviorEditorPickersAcceptedWithoutAPickChangeNothing()
		{
			UIAIBehaviorEditor editor;
			UIBehaviorConditionalActionSetGridItem setItem = OpenPresetCopy(out editor);
			// Every reference is read before any picker opens, so the Assert.Same checks compare
			// against the exact objects, not just equal values.
			AIConditionalActionSet data = editor.GetCurrentBehavior().ConditionalActionSets[0];
			AIActionSet action = data.ActionSets[0];
			GenericAbilityGameData ability = action.AbilityReference;
			CustomAITargetingFilterGameData filter = action.TargetingFilter;
			AITargetingPreferenceGameData preference = action.TargetingPreference;
			CustomAIConditionalScriptSetGameData script = data.ConditionalSets[0].ConditionalSet;
			UIBehaviorActionSetGridItem actionItem = setItem.ActionSetItemGrid.GetClone(0).GetComponent<UIBehaviorActionSetGridItem>();

			// Each picker opened from the copy's first action or conditional and accepted at once keeps what it had.
			Click(actionItem.ActionButton);
			Click(editor.AbilityListPickerWindow.AcceptButton);
			Click(actionItem.TargetFilterButton);
			Click(editor.TargetFilterPickerWindow.AcceptButton);
			Click(actionItem.TargetPreferenceButton);
			Click(editor.TargetPreferencePickerWindow.AcceptButton);
			Click(setItem.ConditionalSetItemGrid.GetClone(0).GetComponent<UIBehaviorConditionalSetGridItem>().ConditionalButton);
			Click(editor.ScriptPickerWindow.AcceptButton);
			// Accepting a picker with nothing picked must neither raise an exception counted by
			// the engine host nor replace any of the four references.
			Assert.Equal(0, EngineHost.ExceptionCount);
			Assert.Same(ability, action.AbilityReference);
			Assert.Same(filter, action.TargetingFilter);
			Assert.Same(preference, action.TargetingPreference);
			Assert.Same(script, data.ConditionalSets[0].ConditionalSet);
		}

		[Fact]
		public void BehaviorEditorRowsShowTheTargetingAFilterLeavesAndKeepTheCooldownOnBadText()
		{
			UIAIBehaviorEditor editor;
			UIBehaviorConditionalActionSetGridItem setItem = OpenPresetCopy(out editor);
			TestScene.Frames(1);
			AIConditionalActionSet data = editor.GetCurrentBehavior().ConditionalActionSets[0];
			UIBehaviorActionSetGridItem actionItem = setItem.ActionSetItemGrid.GetClone(0).GetComponent<UIBehaviorActionSetGridItem>();

			// The self filter does not take the "any" preference: the preference put in its place is the one shown.
			actionItem.SetAbility(Data<GenericAbilityGameData>(7020));
			actionItem.TargetingFilterDropdown.Select(Data<CustomAITargetingFilterGameData>(13002));
			Assert.Same(Data<AITargetingPreferenceGameData>(13003), data.ActionSets[0].TargetingPreference);
			Assert.Same(data.ActionSets[0].TargetingPreference, actionItem.TargetPreferenceButton.GetComponent<UITooltipContentTrigger>().Tooltippable);

			// A number sets the cooldown; a cleared field or other text keeps it and shows it again.
			setItem.CooldownField.onEndEdit.Invoke("4");
			Assert.Equal(4f, data.Cooldown);
			// The empty string and a non-number both leave 4 in the data. The field's text is
			// written back to "4", even though the bad text was put into it just before.
			foreach (string text in new string[] { "", "soon" })
			{
				setItem.CooldownField.text = text;
				setItem.CooldownField.onEndEdit.Invoke(text);
				Assert.Equal(4f, data.Cooldown);
				Assert.Equal("4", setItem.CooldownField.text);
			}
		}

		[Fact]
		public void AiCustomizerEditButtonOpensBehaviorEditorForSelectedMember()
		{
			// The report's Player is the player's GameObject, from which each test takes its
			// components.
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			UIAiCustomizerManager customizer = UIAiCustomizerManager.Instance;
			// SelectedObject is set before ShowWindow, so the edit button opens the editor with
			// the player as its character. The customizer is hidden while the editor is open and
			// comes back when the editor is hidden.
			customizer.SelectedObject = player;
			customizer.ShowWindow();
			Click(customizer.EditBehaviorsButton);
			UIAIBehaviorEditor editor = UIAIBehaviorEditor.Instance;
			Assert.True(editor.Visible);
			Assert.Same(player, editor.CurrentCharacterReference);
			Assert.False(customizer.Visible);
			Assert.True(editor.HideWindow());
			Assert.True(customizer.Visible);
		}

		[Fact]
		public void AiCustomizerGivesChosenBehaviorsTreesToPartyMemberOnClose()
		{
			Host.Start.Report report = TestScene.Boot();
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			UIAiCustomizerManager customizer = UIAiCustomizerManager.Instance;
			customizer.ShowWindow();
			// The first loaded behaviour is put into slot 1 of the player's settings, which start
			// with three slots.
			CustomAIBehavior preset = CustomAIBehaviorManager.CustomAIBehaviors[0];
			UIAiCustomizerManager.PartyMemberBehaviorSettings settings = customizer.GetOrInitializePartyMemberBehaviorSettings(player);
			Assert.Equal(3, settings.Behaviors.Count);
			settings.Behaviors[1] = preset;
			// Closing the customizer hands the trees to the member. The member must end with
			// exactly one tree, the very object the preset generated, so the other two slots as
			// initialized add none.
			customizer.HideWindow();
			AIDecisionTreeData tree = Assert.Single(report.Player.GetComponent<PartyMember>().AutoAttackSettings.DecisionTrees);
			Assert.Same(preset.GeneratedDecisionTree, tree);
		}

		[Fact]
		public void CharacterSheetShowsSelectedCharactersClassAndLevel()
		{
			Host.Start.Report report = TestScene.Boot();
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			UICharacterSheetManager sheet = UICharacterSheetManager.Instance;
			sheet.ShowWindow();
			TestScene.Frames(1);
			// The labels are named children of the window, read after one frame of the shown
			// sheet.
			string classText = sheet.Window.transform.Find("ClassLabel").GetComponent<TMPro.TextMeshPro>().text;
			string statsText = sheet.Window.transform.Find("StatsLabel").GetComponent<TMPro.TextMeshPro>().text;
			// The class label is rich text: the ordinal level comes first, then a link tag whose
			// id the checks skip, with the class name inside the link. The stats label ends with
			// the player's Level.
			Assert.StartsWith("1st Level <link=", classText);
			Assert.Contains(">Fighter</link>", classText);
			Assert.EndsWith(", level " + player.Level, statsText);
			Assert.Same(player, sheet.SelectedObject);
		}

		[Fact]
		public void PartyWindowsOpenFromStartOnPartysSelectedMember()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			// The sheet and the inventory open on the member the party has selected, without a selection of their own.
			UICharacterSheetManager.Instance.Toggle();
			TestScene.Frames(1);
			Assert.Same(player, UICharacterSheetManager.Instance.SelectedObject);
			UICharacterSheetManager.Instance.Toggle();
			// With nothing selected in the party, the windows keep the member they had.
			PartyManager.Instance.DeselectPartyMember(report.Player);
			// The inventory is opened with the party selection empty. After three frames it must
			// still resolve to the player, and no handler may throw during them.
			UIInventoryManager.Instance.Toggle();
			TestScene.Frames(3);
			Assert.Same(player, UIInventoryManager.Instance.SelectedObject);
			Assert.Equal(0, EngineHost.ExceptionCount);
		}

		[Fact]
		public void CharacterSheetShowsSelectedCharactersStatsAndAttributeLines()
		{
			Host.Start.Report report = TestScene.Boot();
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			UICharacterSheetManager sheet = UICharacterSheetManager.Instance;
			// The character is selected before ShowWindow, so the labels fill from this player
			// when the window opens.
			sheet.SelectCharacter(report.Player, false);
			sheet.ShowWindow();
			TestScene.Frames(1);
			// Each label must read exactly what the character computes. Max health uses "#0", so a
			// fractional value such as 42.6 shows as 43.
			Assert.Equal(player.Might.ToString(), sheet.Window.transform.Find("MightLabel").GetComponent<TMPro.TextMeshPro>().text);
			Assert.Equal(player.GetMaxHealth().ToString("#0"), sheet.Window.transform.Find("HealthLabel").GetComponent<TMPro.TextMeshPro>().text);
			Assert.Equal(player.CalculateDefense(DefenseType.Will).ToString(), sheet.Window.transform.Find("WillLabel").GetComponent<TMPro.TextMeshPro>().text);
			UICharacterSheetStatLine[] lines = sheet.Window.GetComponentsInChildren<UICharacterSheetStatLine>();
			// Six attribute lines are expected, with Resolve first, so the line order is part of
			// what is pinned.
			Assert.Equal(6, lines.Length);
			Assert.Equal(AttributeType.Resolve, lines[0].SelectedObject.Type);

			// A proficiency the character learns is listed when the sheet opens again.
			Assert.Empty(sheet.Window.GetComponentsInChildren<UICharacterProficiencyLine>());
			// The proficiency is added while the sheet is open. It is listed after the hide and
			// show that follow.
			player.AddAbility(Data<GenericAbilityGameData>(13102), AbilitySource.Progression);
			sheet.HideWindow();
			sheet.ShowWindow();
			Assert.Equal("Proficiency_Sabre", Assert.Single(sheet.Window.GetComponentsInChildren<UICharacterProficiencyLine>()).SelectedObject.AddAbility.DebugName);
		}

		[Fact]
		public void ConversationShowsLineAndResponsesAndChoosingOneMovesOn()
		{
			Host.Start.Report report = TestScene.Boot();
			// The GUID has the same form Data builds, here for id 11101. The returned flow chart
			// player is used below to read the current node.
			FlowChartPlayer flow = ConversationManager.Instance.StartConversation(new System.Guid("00000000-0000-4000-8000-000000011101"), report.Player, false);
			UIConversationManager window = UIConversationManager.Instance;
			Assert.True(window.IsVisible);
			Assert.Equal("Crossing's twenty coppers. Or you row yourself.", window.SpeakerBox.Text);
			UIConversationResponses responses = window.PlayerBox.Responses;
			// The response labels are read from the active clones in order. Each label begins with
			// its number, and a bracketed check and a requirements tag appear where they apply.
			string[] texts = new string[responses.ActiveChildCount];
			for (int i = 0; i < texts.Length; i++)
			{
				texts[i] = responses.GetClone(i).GetComponent<UIConversationResponse>().Label.text;
			}
			Assert.Equal("1. [Might 15] I'll row. Hand me the oars.", texts[0]);
			Assert.Equal("3. Never mind.", texts[2]);
			Assert.Equal("4. [Resolve 12] [Requirements not met]", texts[3]);

			// The Might check fails for the player: choosing it does nothing. "Never mind." moves the flow chart
			// to its node, which leads to no line: the conversation ends and the window closes.
			responses.GetClone(0).GetComponent<UIConversationResponse>().SelectResponse();
			Assert.Equal(0, flow.CurrentNodeID);
			Assert.True(window.Visible);
			// Index 2 is the third response, "3. Never mind.". The window is already closed right
			// after SelectResponse, with no frame run.
			responses.GetClone(2).GetComponent<UIConversationResponse>().SelectResponse();
			Assert.Equal(3, flow.CurrentNodeID);
			Assert.False(window.Visible);
			Assert.False(ConversationManager.Instance.IsConversationActive(flow));
		}

		/// <summary>
		/// Walks the row's sets in order and returns the first button whose TargetAction matches,
		/// or null when none does. GetComponentsInChildren without true skips inactive buttons, so
		/// a hidden button counts as absent.
		/// </summary>
		private static UIAbilityBarButton FindButton(UIAbilityBarRow row, AbilityBarButtonType action)
		{
			foreach (UIAbilityBarButtonSet set in row.Sets)
			{
				foreach (UIAbilityBarButton button in set.GetComponentsInChildren<UIAbilityBarButton>())
				{
					if (button.TargetAction == action)
					{
						return button;
					}
				}
			}
			return null;
		}

		[Fact]
		public void ActionBarFillsForSelectedCharacterAndItsButtonsAct()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			// The bar is filled for the member the party has selected.
			UIAbilityBarRow row = UIAbilityBar.Instance.Rows[0];
			Assert.Same(report.Player.GetComponent<CharacterStats>(), UIGlobalSelectAPartyMember.Instance.SelectedObject);
			Assert.NotNull(FindButton(row, AbilityBarButtonType.SubmenuWeaponSets));

			// The AI toggle button switches the member's auto attack.
			PartyMember member = report.Player.GetComponent<PartyMember>();
			bool wasEnabled = member.AutoAttackSettings.IsEnabled;
			// The toggle flips IsEnabled whatever it was, so the check compares against the value
			// read before the click.
			FindButton(row, AbilityBarButtonType.AIToggle).SendMessage("OnClick");
			Assert.Equal(!wasEnabled, member.AutoAttackSettings.IsEnabled);

			Assert.NotNull(FindButton(row, AbilityBarButtonType.SubmenuItems));

			// A submenu button opens the row above with its buttons, and closes it again.
			UIAbilityBarRow subrow = UIAbilityBar.Instance.Rows[1];
			Assert.False(subrow.gameObject.activeSelf);
			FindButton(row, AbilityBarButtonType.SubmenuWeaponSets).SendMessage("OnClick");
			Assert.True(subrow.gameObject.activeSelf);
			Assert.NotNull(FindButton(subrow, AbilityBarButtonType.WeaponSet));
			FindButton(row, AbilityBarButtonType.SubmenuWeaponSets).SendMessage("OnClick");
			Assert.False(subrow.gameObject.activeSelf);

			// A new selection builds the bar again: without one the row is empty.
			UIGlobalSelectAPartyMember.Instance.SelectedObject = null;
			Assert.Equal(0, row.ActiveChildCount);
		}

		[Fact]
		public void ActionBarTogglesModalAbilityOfSelectedCharacterThroughTheModalStack()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			AIController ai = report.Player.GetComponent<AIController>();
			// The selection is cleared before the ability is added, so selecting the player again
			// rebuilds the bar with the new ability on it.
			UIGlobalSelectAPartyMember.Instance.SelectedObject = null;
			player.AddAbility(Data<GenericAbilityGameData>(7004), AbilitySource.Progression);
			// Selecting the character fills the bar: its one modal ability is a button of its own, which toggles it.
			UIGlobalSelectAPartyMember.Instance.SelectedObject = player;
			UIAbilityBarButton button = FindButton(UIAbilityBar.Instance.Rows[0], AbilityBarButtonType.CastAbility);
			GenericAbility stance = button.TargetAbility;
			Assert.Equal("Ability_Stance", stance.GenericAbilityData.DebugName);
			TestScene.Frames(1);
			// The click only queues the stance on the modal stack. Five frames later it is active
			// and no longer queued.
			button.SendMessage("OnClick");
			Assert.True(ai.ModalStack.IsAbilityQueued(stance));
			TestScene.Frames(5);
			Assert.True(stance.IsActive);
			Assert.False(ai.ModalStack.IsAbilityQueued(stance));
			// Once the modal recovery (1 s) is over, a second click turns it off.
			TestScene.Frames(60);
			button.SendMessage("OnClick");
			Assert.False(stance.IsActive);
		}

		[Fact]
		public void CharacterCreationGoesThroughPagesInOrderAndAppliesResult()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			// The player's prefab holds the mutable stats that the result is written onto.
			GameObject target = report.Player;
			CharacterStatsMutable stats = target.GetComponent<CharacterStatsMutable>();
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			// Opens creation of a new player on the player prefab at level 1. The mutable stats
			// read above receive the result.
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.NewPlayer, target, 0, 1, 0, false);
			// Sex page: incomplete until the race, subrace and body type are chosen; Next waits.
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_Sex, creation.GetCurrentControllerType());
			// Next on an incomplete page leaves the page type unchanged.
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_Sex, creation.GetCurrentControllerType());
			// The human body type is the one choice clicked here. The page list checked below
			// shows that the next Next leaves the Sex page.
			System.Array.Find(Setters<UICharacterCreationEnumSetter>(creation), s => s.Type == UICharacterCreationEnumSetter.EnumType.BodyType && s.Value == (int)Race.Human).SendMessage("OnClick");
			string pages = "";
			// Each pass records the page type and calls Next once. The loop stops when creation
			// closes. The cap of 12 keeps a page that never completes from looping forever; such a
			// stall would show as a repeated name in the page list.
			for (int i = 0; i < 12 && creation.Visible; i++)
			{
				UICharacterCreationController.ControllerType type = creation.GetCurrentControllerType();
				pages += type + " ";
				if (type == UICharacterCreationController.ControllerType.Cre_BaseClass1)
				{
					// The class page: clicking the Fighter's button makes it the first class.
					creation.ActiveCharacter.ClassSelections[0] = null;
					Assert.False(creation.GetCurrentController().IsComplete());
					System.Array.Find(Setters<UICharacterCreationClassSetter>(creation), c => c.SelectedObject.Type == CharacterClass.Fighter).SendMessage("OnClick");
					Assert.Equal(CharacterClass.Fighter, creation.ActiveCharacter.ClassSelections[0].Type);
				}
				else if (type == UICharacterCreationController.ControllerType.Cre_Customization)
				{
					Assert.False(creation.GetCurrentController().IsComplete());
					// Personality and head model are written straight onto the character. Only the
					// colour is set through the page.
					creation.ActiveCharacter.Personality = Data<PersonalityGameData>(13004);
					creation.ActiveCharacter.HeadModel = "Head_01";
					// The colour picker: clicking the grid's second colour gives the character that clothing colour.
					UIColorListPopulator colors = creation.GetCurrentController().GetComponentInChildren<UIColorListPopulator>();
					// GetClone(1) is the second colour button of the grid.
					UIColorButton second = colors.GetClone(1).GetComponent<UIColorButton>();
					second.SendMessage("OnClick");
					Assert.Equal(second.Color, creation.ActiveCharacter.MajorColor);
				}
				else if (type == UICharacterCreationController.ControllerType.Cre_Name)
				{
					creation.ActiveCharacter.Name = "Edith";
				}
				else if (type == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1)
				{
					// The first ability line is clicked to spend the class's point. The check
					// after the loop ties the result to one specific ability data object.
					AbilityLines(creation)[0].SendMessage("OnClick");
				}
				// Next also runs on Summary, where it applies the result and closes creation,
				// which ends the loop.
				creation.Next();
			}
			// The level-up pages are not part of a new character.
			Assert.Equal("Cre_Sex Cre_Race Cre_BaseClass1 Cre_Attributes Cre_Customization Cre_AbilitiesClass1 Cre_Name Summary ", pages);
			Assert.False(creation.Visible);
			// The result lands on the player's mutable stats and appearance: the picked ability,
			// the name, the personality and the colour clicked earlier.
			Assert.True(stats.HasAbility(Data<GenericAbilityGameData>(7003)));
			Assert.Equal("Edith", stats.GetName());
			Assert.Equal("Personality_Stoic", stats.PersonalityData.DebugName);
			Assert.Equal(creation.ActiveCharacter.MajorColor, target.GetComponent<NPCAppearance>().primaryColor);
		}

		/// <summary>
		/// Returns only the active components of type T under the current page's controller. It
		/// must be called again after the page changes.
		/// </summary>
		private static T[] Setters<T>(UICharacterCreationManager creation) where T : Component
		{
			return creation.GetCurrentController().GetComponentsInChildren<T>();
		}

		[Fact]
		public void NewCharacterTakesClickedGenderRaceAndSubraceWithTheirDefaultLook()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.NewPlayer, report.Player, 0, 1, 0, false);
			CharacterCreationCharacter character = creation.ActiveCharacter;
			// Array.Find returns null when no setter matches, and the SendMessage call on it would
			// then throw NullReferenceException.
			UICharacterCreationEnumSetter female = System.Array.Find(Setters<UICharacterCreationEnumSetter>(creation), s => s.Type == UICharacterCreationEnumSetter.EnumType.Gender && s.Value == (int)Gender.Female);
			female.SendMessage("OnClick");
			// The gender's default look for the subrace comes from the creation settings and tints the preview.
			Assert.Equal(Gender.Female, character.Gender.GenderComponent.Type);
			Assert.Equal("Head_02", character.HeadModel);
			// The preview character's primary colour must equal the character's major colour after
			// the gender click.
			Assert.Equal(character.MajorColor, Paperdoll.ActivePaperdollCharacter.GetComponent<NPCAppearance>().primaryColor);
			UICharacterCreationEnumSetter body = System.Array.Find(Setters<UICharacterCreationEnumSetter>(creation), s => s.Type == UICharacterCreationEnumSetter.EnumType.BodyType && s.Value == (int)Race.Human);
			body.SendMessage("OnClick");
			Assert.Equal(Race.Human, character.RacialBodyType);
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_Race, creation.GetCurrentControllerType());
			// The race page's setters are fetched once and reused for both the race and the
			// subrace clicks, since both sit on the same page.
			UICharacterCreationEnumSetter[] setters = Setters<UICharacterCreationEnumSetter>(creation);
			System.Array.Find(setters, s => s.Type == UICharacterCreationEnumSetter.EnumType.Race && s.Value == (int)Race.Human).SendMessage("OnClick");
			Assert.Equal(Race.Human, character.Race.Type);
			System.Array.Find(setters, s => s.Type == UICharacterCreationEnumSetter.EnumType.Subrace && s.Value == (int)Subrace.Meadow_Human).SendMessage("OnClick");
			Assert.Equal(Subrace.Meadow_Human, character.Subrace);
		}

		/// <summary>
		/// Returns the current page's active ability setters in hierarchy order, which callers
		/// index into.
		/// </summary>
		private static UICharacterCreationAbilitySetter[] AbilityLines(UICharacterCreationManager creation)
		{
			return creation.GetCurrentController().GetComponentsInChildren<UICharacterCreationAbilitySetter>();
		}

		/// <summary>Opens the creation of a new player character of the given level on its first ability page.</summary>
		private static UICharacterCreationManager OpenAbilityPage(int level)
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.NewPlayer, report.Player, 0, level, 0, false);
			CharacterCreationCharacter character = creation.ActiveCharacter;
			// The look and background are set directly, so the earlier pages need not be clicked
			// through before jumping to the ability page.
			character.Race = Data<RaceGameData>(30);
			character.Subrace = Subrace.Meadow_Human;
			character.RacialBodyType = Race.Human;
			character.Personality = Data<PersonalityGameData>(13004);
			character.HeadModel = "Head_01";
			// Passing true includes inactive controllers, so the ability page is found whether or
			// not it is shown.
			creation.MoveToController(System.Array.Find(creation.GetComponentsInChildren<UICharacterCreationController>(true), c => c.Type == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1));
			return creation;
		}

		[Fact]
		public void AbilityPageSelectsAndDeselectsWithinItsPoints()
		{
			UICharacterCreationManager creation = OpenAbilityPage(1);
			CharacterCreationCharacter character = creation.ActiveCharacter;
			UICharacterCreationController page = creation.GetCurrentController();
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_AbilitiesClass1, page.Type);
			Assert.False(page.IsComplete());

			// The Fighter's level 1 unlockables are offered (Rally needs level 2); the class has one point.
			UICharacterCreationAbilitySetter[] lines = AbilityLines(creation);
			// Lines are compared by debug name, in order.
			Assert.Equal(new[] { "Ability_BattleCry", "Ability_Stance" }, System.Array.ConvertAll(lines, line => line.SelectedObject.AddAbility.DebugName));
			// A level 1 character has exactly one selection state, holding the class's one point.
			UICharacterCreationManager.AbilitySelectionState state = Assert.Single(character.AbilitySelectionStates);
			lines[0].SendMessage("OnClick");
			Assert.Same(lines[0].SelectedObject, Assert.Single(state.SelectedAbilities));
			Assert.True(page.IsComplete());
			// With one point a second pick replaces the first; picking it again deselects it.
			lines[1].SendMessage("OnClick");
			Assert.Same(lines[1].SelectedObject, Assert.Single(state.SelectedAbilities));
			lines[1].SendMessage("OnClick");
			Assert.Empty(state.SelectedAbilities);
			Assert.False(page.IsComplete());
			// An ability the character knows already is no valid pick.
			character.CoreData.KnownUnlockables.Add(lines[0].SelectedObject.AddAbility);
			lines[0].SendMessage("OnClick");
			Assert.Empty(state.SelectedAbilities);
		}

		[Fact]
		public void AbilityPickHeldForTwoLevelsDeselectsInOneClick()
		{
			// A new character made at level 3 has a General point at level 1 and one at level 3.
			UICharacterCreationManager creation = OpenAbilityPage(3);
			CharacterCreationCharacter character = creation.ActiveCharacter;
			UICharacterCreationAbilitySetter line = AbilityLines(creation)[0];
			// Two selection states are expected for level 3. One click puts the ability in at
			// least one state; the second click must clear it from every state, not just one.
			Assert.Equal(2, character.AbilitySelectionStates.Count);
			line.SendMessage("OnClick");
			Assert.Contains(character.AbilitySelectionStates, state => state.SelectedAbilities.Contains(line.SelectedObject));
			line.SendMessage("OnClick");
			Assert.All(character.AbilitySelectionStates, state => Assert.Empty(state.SelectedAbilities));
		}

		[Fact]
		public void PlayerLevelsUpFromCharacterSheetWithChosenSkills()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			CharacterStats stats = report.Player.GetComponent<CharacterStats>();
			SkillGameData athletics = Data<SkillGameData>(13005);
			SkillGameData survival = Data<SkillGameData>(13006);
			// Athletics is measured before the level-up, so its rise by one can be checked at the
			// end.
			int before = stats.CalculateSkill(athletics);
			UICharacterSheetManager sheet = UICharacterSheetManager.Instance;
			// The experience is exactly what level 1 needs for the next level, so the sheet's
			// level-up button leads to level 2.
			stats.AddExperience(CharacterStatsUtility.ExperienceNeededForNextLevel(1));
			sheet.ShowWindow();
			sheet.LevelUp.SendMessage("OnClick");

			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Skills, creation.GetCurrentControllerType());
			// Next with no skill picked stays on the skills page.
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Skills, creation.GetCurrentControllerType());
			// One click a skill line picks it as the level's active or passive skill.
			TestScene.Frames(2);
			// After two frames, one click on each line's adjustment control is enough to make each
			// pick.
			foreach (UICharacterCreationSkillSetter line in Setters<UICharacterCreationSkillSetter>(creation))
			{
				line.GetComponentInChildren<UICharacterCreationSkillAdjustment>().SendMessage("OnClick");
			}
			Assert.Same(athletics, creation.ActiveCharacter.ActiveSkillSelection);
			Assert.Same(survival, creation.ActiveCharacter.PassiveSkillSelection);
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.Summary, creation.GetCurrentControllerType());
			// Next on the summary applies the level-up and closes creation.
			creation.Next();
			Assert.False(creation.Visible);
			Assert.Equal(before + 1, stats.CalculateSkill(athletics));
			Assert.Equal(2, stats.Level);
		}

		[Fact]
		public void LevelUpAbilityTreeSelectsAndDeselectsItsValidNodes()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			// A LevelUp at level 3 opens straight on the ability page, which shows the tree
			// window.
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.LevelUp, report.Player, 0, 3, 0, false);
			// The level-up's ability page opens the tree of the Fighter's abilities for the level 3 point.
			UIAbilitySelectionManager window = UIAbilitySelectionManager.Instance;
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Abilities, creation.GetCurrentControllerType());
			Assert.True(window.Visible);
			TestScene.Frames(1);
			UICharacterCreationAbilityTreeNode[] nodes = window.Window.GetComponentsInChildren<UICharacterCreationAbilityTreeNode>();
			// Nodes are found by GameObject name, and Shout's tree node must have Rally's as its
			// parent.
			UICharacterCreationAbilityTreeNode rally = System.Array.Find(nodes, n => n.name == "Ability_Rally");
			UICharacterCreationAbilityTreeNode shout = System.Array.Find(nodes, n => n.name == "Ability_Shout");
			Assert.Same(rally.GetComponent<UITreeNode>(), shout.GetComponent<UITreeNode>().Parent);
			// Shout requires Rally known: its node is shut and a click picks nothing.
			UICharacterCreationManager.AbilitySelectionState state = window.CurrentSelectionState;
			// SendMessage still reaches a disabled component, so the empty selection shows that
			// the click handler itself refuses the pick.
			Assert.False(shout.enabled);
			shout.SendMessage("OnClick");
			Assert.Empty(state.SelectedAbilities);
			// Rally (level 2) is picked, dropped, and picked again; Next goes on to the skills page.
			rally.SendMessage("OnClick");
			Assert.Same(rally.SelectedObject, Assert.Single(state.SelectedAbilities));
			rally.SendMessage("OnClick");
			Assert.Empty(state.SelectedAbilities);
			rally.SendMessage("OnClick");
			// The next button is found by name under the window. Clicking it with Rally picked
			// closes the tree and moves creation to the skills page.
			window.transform.Find("m_nextButton").SendMessage("OnClick");
			Assert.False(window.Visible);
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Skills, creation.GetCurrentControllerType());
		}
	}
}
