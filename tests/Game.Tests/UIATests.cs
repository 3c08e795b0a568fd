using System.IO;
using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class UIATests
	{
		private static void Click(UIMultiSpriteImageButton button)
		{
			button.SendMessage("OnClick");
		}

		[Fact]
		public void WindowManagerSuspendsOthersAndBringsThemBack()
		{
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
			if (Directory.Exists(CustomAIBehaviorManager.AISaveFolder))
			{
				Directory.Delete(CustomAIBehaviorManager.AISaveFolder, true);
			}
			CustomAIBehaviorManager.CustomAIBehaviors.Clear();
			CustomAIBehaviorManager.LoadAllCustomBehaviors();
			TestScene.Frames(1);
			UIAIBehaviorEditor editor = UIAIBehaviorEditor.Instance;
			Assert.True(editor.ShowWindow());
			CustomAIBehavior preset = editor.GetCurrentBehavior();
			Assert.False(preset.CanEdit);
			Assert.Equal(1, editor.CustomBehaviorsGrid.ActiveChildCount);
			Assert.False(editor.RenameBehaviorButton.gameObject.activeSelf);

			editor.CopyBehavior(preset);
			CustomAIBehavior copy = editor.GetCurrentBehavior();
			Assert.NotSame(preset, copy);
			Assert.Equal(2, editor.CustomBehaviorsGrid.ActiveChildCount);
			Assert.Equal(copy.ConditionalActionSets.Count, editor.ConditionalActionSetGrid.ActiveChildCount);
			Assert.True(editor.RenameBehaviorButton.gameObject.activeSelf);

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
			Assert.StartsWith("Guard (Fighter)", Path.GetFileName(Assert.Single(Directory.GetFiles(CustomAIBehaviorManager.AISaveFolder))));
			Assert.True(UIAiCustomizerManager.Instance.Visible);

			editor.ShowWindow();
			editor.RemoveBehavior(copy);
			Assert.Same(preset, editor.GetCurrentBehavior());
			Assert.Empty(Directory.GetFiles(CustomAIBehaviorManager.AISaveFolder));
			Assert.Single(CustomAIBehaviorManager.CustomAIBehaviors);
		}

		[Fact]
		public void AiCustomizerGivesChosenBehaviorsTreesToPartyMemberOnClose()
		{
			Host.Start.Report report = TestScene.Boot();
			CharacterStats player = report.Player.GetComponent<CharacterStats>();
			UIAiCustomizerManager customizer = UIAiCustomizerManager.Instance;
			customizer.ShowWindow();
			CustomAIBehavior preset = CustomAIBehaviorManager.CustomAIBehaviors[0];
			UIAiCustomizerManager.PartyMemberBehaviorSettings settings = customizer.GetOrInitializePartyMemberBehaviorSettings(player);
			Assert.Equal(3, settings.Behaviors.Count);
			settings.Behaviors[1] = preset;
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
			sheet.SelectCharacter(report.Player, false);
			string classText = sheet.Window.transform.Find("ClassLabel").GetComponent<TMPro.TextMeshPro>().text;
			string statsText = sheet.Window.transform.Find("StatsLabel").GetComponent<TMPro.TextMeshPro>().text;
			Assert.StartsWith("1st Level <link=", classText);
			Assert.Contains(player.CharacterClassTitle + "</link>", classText);
			Assert.EndsWith(", level " + player.Level, statsText);
			Assert.Same(player, sheet.SelectedObject);
		}

		[Fact]
		public void ConversationShowsLineAndResponsesAndChoosingOneMovesOn()
		{
			Host.Start.Report report = TestScene.Boot();
			FlowChartPlayer flow = ConversationManager.Instance.StartConversation(new System.Guid("00000000-0000-4000-8000-000000011101"), report.Player, false);
			UIConversationManager window = UIConversationManager.Instance;
			window.StartConversation(flow);
			Assert.True(window.IsVisible);
			Assert.Equal("Crossing's twenty coppers. Or you row yourself.", window.SpeakerBox.Text);
			UIConversationResponses responses = window.PlayerBox.Responses;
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
			responses.GetClone(2).GetComponent<UIConversationResponse>().SelectResponse();
			Assert.Equal(3, flow.CurrentNodeID);
			Assert.False(window.Visible);
			Assert.False(ConversationManager.Instance.IsConversationActive(flow));
		}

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
			UIAbilityBarRow row = UIAbilityBar.Instance.Rows[0];
			Assert.Equal(0, row.ActiveChildCount);
			UIGlobalSelectAPartyMember.Instance.SelectedObject = report.Player.GetComponent<CharacterStats>();
			UIAbilityBar.Instance.Refresh();
			Assert.NotNull(FindButton(row, AbilityBarButtonType.SubmenuWeaponSets));

			// The AI toggle button switches the member's auto attack.
			PartyMember member = report.Player.GetComponent<PartyMember>();
			bool wasEnabled = member.AutoAttackSettings.IsEnabled;
			FindButton(row, AbilityBarButtonType.AIToggle).SendMessage("OnClick");
			Assert.Equal(!wasEnabled, member.AutoAttackSettings.IsEnabled);

			Assert.NotNull(FindButton(row, AbilityBarButtonType.SubmenuItems));

			// A new selection builds the bar again: without one the row is empty.
			UIGlobalSelectAPartyMember.Instance.SelectedObject = null;
			UIAbilityBar.Instance.Refresh();
			Assert.Equal(0, row.ActiveChildCount);
		}

		[Fact]
		public void CharacterCreationGoesThroughPagesInOrderAndAppliesResult()
		{
			Host.Start.Report report = TestScene.Boot();
			TestScene.Frames(1);
			// The new character, made from the player's record as the creation scene's character is.
			GameObject target = new GameObject("NewCharacter");
			target.SetActive(false);
			CharacterStatsMutable stats = target.AddComponent<CharacterStatsMutable>();
			stats.CharacterStatsData = new CharacterStatsGameDataReference();
			stats.CharacterStatsData.ID = Host.Start.PlayerCharacterID;
			target.AddComponent<NPCAppearance>();
			target.AddComponent<Portrait>();
			target.SetActive(true);
			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.NewPlayer, target, 0, 1, 0, false);
			// Sex page: incomplete until the race, subrace and body type are chosen; Next waits.
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_Sex, creation.GetCurrentControllerType());
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.Cre_Sex, creation.GetCurrentControllerType());
			creation.ActiveCharacter.Race = ResourceManager.GetGameDataObject<RaceGameData>(new System.Guid("00000000-0000-4000-8000-000000000030"));
			creation.ActiveCharacter.Subrace = Subrace.Meadow_Human;
			creation.ActiveCharacter.RacialBodyType = Race.Human;
			string pages = "";
			for (int i = 0; i < 12 && creation.Visible; i++)
			{
				UICharacterCreationController.ControllerType type = creation.GetCurrentControllerType();
				pages += type + " ";
				if (type == UICharacterCreationController.ControllerType.Cre_Customization)
				{
					Assert.False(creation.GetCurrentController().IsComplete());
					creation.ActiveCharacter.Personality = ResourceManager.GetGameDataObject<PersonalityGameData>(new System.Guid("00000000-0000-4000-8000-000000013004"));
					creation.ActiveCharacter.HeadModel = "Head_01";
					// The colour picker: clicking the grid's second colour gives the character that clothing colour.
					UIColorListPopulator colors = creation.GetCurrentController().GetComponentInChildren<UIColorListPopulator>();
					UIColorButton second = colors.GetClone(1).GetComponent<UIColorButton>();
					second.SendMessage("OnClick");
					Assert.Equal(second.Color, creation.ActiveCharacter.MajorColor);
				}
				else if (type == UICharacterCreationController.ControllerType.Cre_Name)
				{
					creation.ActiveCharacter.Name = "Edith";
				}
				creation.Next();
			}
			// The ability pages have nothing to pick and the level-up pages are not part of a new character.
			Assert.Equal("Cre_Sex Cre_Race Cre_BaseClass1 Cre_Attributes Cre_Customization Cre_Name Summary ", pages);
			Assert.False(creation.Visible);
			Assert.Equal("Edith", stats.GetName());
			Assert.Equal("Personality_Stoic", stats.PersonalityData.DebugName);
			Assert.Equal(creation.ActiveCharacter.MajorColor, target.GetComponent<NPCAppearance>().primaryColor);
		}

		[Fact]
		public void LevelUpAsksForSkillsAndAddsThem()
		{
			TestScene.Boot();
			GameObject target = new GameObject("Hero");
			target.SetActive(false);
			CharacterStatsMutable stats = target.AddComponent<CharacterStatsMutable>();
			stats.CharacterStatsData = new CharacterStatsGameDataReference();
			stats.CharacterStatsData.ID = Host.Start.PlayerCharacterID;
			target.AddComponent<NPCAppearance>();
			target.AddComponent<Portrait>();
			target.SetActive(true);
			TestScene.Frames(1);
			SkillGameData athletics = ResourceManager.GetGameDataObject<SkillGameData>(new System.Guid("00000000-0000-4000-8000-000000013005"));
			SkillGameData survival = ResourceManager.GetGameDataObject<SkillGameData>(new System.Guid("00000000-0000-4000-8000-000000013006"));
			int before = stats.CalculateSkill(athletics);

			UICharacterCreationManager creation = UICharacterCreationManager.Instance;
			creation.OpenCharacterCreation(UICharacterCreationManager.CharacterCreationType.LevelUp, target, 0, stats.Level + 1, 0, false);
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Skills, creation.GetCurrentControllerType());
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.LUp_Skills, creation.GetCurrentControllerType());
			creation.ActiveCharacter.ActiveSkillSelection = athletics;
			creation.ActiveCharacter.PassiveSkillSelection = survival;
			creation.Next();
			Assert.Equal(UICharacterCreationController.ControllerType.Summary, creation.GetCurrentControllerType());
			creation.Next();
			Assert.False(creation.Visible);
			Assert.Equal(before + 1, stats.CalculateSkill(athletics));
			Assert.Equal(2, stats.Level);
		}
	}
}
