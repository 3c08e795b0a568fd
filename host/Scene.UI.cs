// The UI part's scene objects: the UI root with the window manager, the shared party-member selection and the
// windows of this part (character sheet, character creation, AI customizer and behaviour editor, conversation,
// action bar), each with the child widgets that the UI scene wires into its fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game;
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Host
{
	public static partial class Start
	{
		/// <summary>The UI root: the UI camera, the window manager and the UI part's windows.</summary>
		public static GameObject UIWindowsRoot;

		static partial void BuildUI(Report report, TextWriter log)
		{
			// The root is built inactive and woken once every window is wired, as a loaded scene is.
			UIWindowsRoot = new GameObject("UIWindowsRoot");
			UIWindowsRoot.SetActive(false);
			// The UI root's camera: the NGUI event camera that draws the UI and places its widgets on screen.
			GameObject uiCamera = new GameObject("UICamera");
			uiCamera.transform.SetParent(UIWindowsRoot.transform, false);
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<UICamera>();
			if (UIWindowManager.Instance == null)
			{
				AddWired<UIWindowManager>(UIWindowsRoot, "UIWindowManager");
			}
			// The game scene's utilities object: the party windows open only while the game scene is up.
			if (!GameUtilities.InstanceExists)
			{
				CreateManager<GameUtilities>("GameUtilities");
			}
			UIGlobalSelectAPartyMember globalSelection = UIGlobalSelectAPartyMember.Instance;
			if (globalSelection == null)
			{
				globalSelection = AddWired<UIGlobalSelectAPartyMember>(UIWindowsRoot, "UIGlobalSelectAPartyMember");
			}
			UICharacterSheetManager sheet = AddWired<UICharacterSheetManager>(UIWindowsRoot, "UICharacterSheetManager");
			// The sheet's labels: the selected character's class and level, and its name and attributes.
			Label<UICharacterClassNameGetter>(sheet.Window, "ClassLabel");
			Label<UICharacterStringGetter>(sheet.Window, "StatsLabel").HardFormatString = "{0:Name}, level {0:Level}";
			// Its stat lines (health, accuracy, defenses, armor rating and attributes), one attribute line an attribute
			// with its glossary tooltip, one line a proficiency the character has, and one resource counter a class
			// resource of the character.
			foreach (string stat in new string[] { "Health", "Accuracy", "Deflection", "Fortitude", "Reflexes", "Will", "ArmorRating", "Might", "Constitution", "Dexterity", "Perception", "Intellect", "Resolve" })
			{
				Label<UICharacterStringGetter>(sheet.Window, stat + "Label").HardFormatString = "{0:" + stat + "}";
			}
			UIAttributesPopulator attributes = AddWired<UIAttributesPopulator>(sheet.Window, "Attributes");
			attributes.RootPopulatedObject = Template<UICharacterSheetStatLine>(attributes.gameObject, "AttributeLine");
			AddWired<UIAttributeGlossaryTooltipTrigger>(attributes.RootPopulatedObject, "Tooltip");
			UICharacterProficiencyPopulator proficiencies = AddWired<UICharacterProficiencyPopulator>(sheet.Window, "Proficiencies");
			proficiencies.RootPopulatedObject = Template<UICharacterProficiencyLine>(proficiencies.gameObject, "ProficiencyLine");
			UICharacterAccruedPowerSourcePopulator resources = AddWired<UICharacterAccruedPowerSourcePopulator>(sheet.Window, "Resources");
			resources.RootPopulatedObject = Template<UICharacterAccruedPowerSourceQuantityLabel>(resources.gameObject, "Resource");
			AddWired<UIAiCustomizerManager>(UIWindowsRoot, "UIAiCustomizerManager");
			UIAIBehaviorEditor editor = AddWired<UIAIBehaviorEditor>(UIWindowsRoot, "UIAIBehaviorEditor");
			// The behaviour grid's and the conditional action set grid's item templates.
			editor.CustomBehaviorsGrid.RootPopulatedObject = Template<UIBehaviorGridItem>(editor.CustomBehaviorsGrid.gameObject, "BehaviorItem");
			UIBehaviorConditionalActionSetGridItem setItem = AddWired<UIBehaviorConditionalActionSetGridItem>(editor.ConditionalActionSetGrid.gameObject, "ConditionalActionSetItem");
			editor.ConditionalActionSetGrid.RootPopulatedObject = setItem.gameObject;
			setItem.ConditionalSetItemGrid.RootPopulatedObject = Template<UIBehaviorConditionalSetGridItem>(setItem.ConditionalSetItemGrid.gameObject, "ConditionalItem");
			setItem.ActionSetItemGrid.RootPopulatedObject = Template<UIBehaviorActionSetGridItem>(setItem.ActionSetItemGrid.gameObject, "ActionItem");
			// The character creation window: its pages in flow order, creation pages then level-up pages.
			UICharacterCreationManager creation = AddWired<UICharacterCreationManager>(UIWindowsRoot, "UICharacterCreationManager");
			// The preview character: a character with the player's record, its mutable stats and appearance.
			GameObject preview = creation.PreviewCharacter.gameObject;
			preview.SetActive(false);
			preview.AddComponent<CharacterStatsMutable>().CharacterStatsData = new CharacterStatsGameDataReference();
			preview.GetComponent<CharacterStats>().CharacterStatsData.ID = PlayerCharacterID;
			preview.AddComponent<NPCAppearance>();
			UICharacterCreationController.ControllerType[] pageTypes = new UICharacterCreationController.ControllerType[]
			{
				UICharacterCreationController.ControllerType.Cre_Sex, UICharacterCreationController.ControllerType.Cre_Race,
				UICharacterCreationController.ControllerType.Cre_BaseClass1, UICharacterCreationController.ControllerType.Cre_Attributes,
				UICharacterCreationController.ControllerType.Cre_Customization, UICharacterCreationController.ControllerType.Cre_AbilitiesClass1,
				UICharacterCreationController.ControllerType.LUp_Abilities, UICharacterCreationController.ControllerType.LUp_Skills,
				UICharacterCreationController.ControllerType.Cre_Name, UICharacterCreationController.ControllerType.Summary,
			};
			UICharacterCreationController previous = null;
			for (int i = 0; i < pageTypes.Length; i++)
			{
				GameObject pageObject = new GameObject(pageTypes[i].ToString());
				pageObject.transform.SetParent(creation.Window.transform, false);
				UICharacterCreationController page = pageObject.AddComponent<UICharacterCreationController>();
				page.Type = pageTypes[i];
				page.CreationStage = i;
				page.LevelUpStage = i;
				page.AlsoShow = new GameObject[0];
				page.AlsoHide = new GameObject[0];
				page.ControllerTitle = new GUIDatabaseString();
				if (previous == null)
				{
					creation.FirstController = page;
				}
				else
				{
					previous.SucceededBy = page;
				}
				previous = page;
				if (page.Type == UICharacterCreationController.ControllerType.Cre_Sex)
				{
					// The sex page's gender and body type buttons, the race page's race and subrace buttons.
					EnumSetters(pageObject, UICharacterCreationEnumSetter.EnumType.Gender);
					EnumSetters(pageObject, UICharacterCreationEnumSetter.EnumType.BodyType);
				}
				else if (page.Type == UICharacterCreationController.ControllerType.Cre_Race)
				{
					EnumSetters(pageObject, UICharacterCreationEnumSetter.EnumType.Race);
					EnumSetters(pageObject, UICharacterCreationEnumSetter.EnumType.Subrace);
				}
				else if (page.Type == UICharacterCreationController.ControllerType.Cre_BaseClass1)
				{
					// One button a class, which makes it the first class and describes it.
					DescriptionPanel(page);
					UIClassesPopulator classes = AddWired<UIClassesPopulator>(pageObject, "Classes");
					classes.RootPopulatedObject = Template<UICharacterCreationClassSetter>(classes.gameObject, "ClassSetter");
					classes.RootPopulatedObject.AddComponent<UIMultiSpriteImageButton>();
				}
				else if (page.Type == UICharacterCreationController.ControllerType.LUp_Skills)
				{
					// One line a skill, with the button that picks it as the level's active or passive skill; the
					// lines follow the character being levelled.
					DescriptionPanel(page);
					pageObject.AddComponent<UIAbilitySelectionCharacterStats>();
					UISkillsPopulator skills = AddWired<UISkillsPopulator>(pageObject, "Skills");
					skills.RootPopulatedObject = Template<UICharacterCreationSkillSetter>(skills.gameObject, "SkillLine");
					AddWired<UICharacterCreationSkillAdjustment>(skills.RootPopulatedObject, "Increase").gameObject.AddComponent<UIMultiSpriteImageButton>();
				}
				else if (page.Type == UICharacterCreationController.ControllerType.Cre_Customization)
				{
					// The page's clothing colour grid: one colour button a colour of the list.
					UICharacterCreationColorGrid grid = AddWired<UICharacterCreationColorGrid>(pageObject, "MajorColorGrid");
					grid.m_pickerType = CharacterColorType.Major;
					UIColorListPopulator colors = (UIColorListPopulator)GetField(grid, "m_colorPopulator");
					colors.RootPopulatedObject = Template<UIColorButton>(colors.gameObject, "ColorButton");
				}
				else if (page.Type == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1)
				{
					// The page's description panel, and the list of the first class's General unlockables:
					// one line a pick, whose setter button selects and deselects it.
					DescriptionPanel(page);
					UICharacterCreationAbilityPopulatorManager abilities = AddWired<UICharacterCreationAbilityPopulatorManager>(pageObject, "Abilities");
					UICharacterCreationAbilityPopulator general = AddWired<UICharacterCreationAbilityPopulator>(abilities.gameObject, "General");
					general.ProgressionCategory = ProgressionCategoryFlag.General;
					general.RootPopulatedObject = Template<UICharacterCreationAbilityLine>(general.gameObject, "AbilityLine");
					SetField(abilities, "m_forcedCharacterClass", new CharacterClassGameDataReference());
					SetField(abilities, "m_unlockPopulators", new UICharacterCreationAbilityPopulator[] { general });
					SetField(abilities, "m_classOption", UICharacterCreationAbilityPopulatorManager.ClassOption.FirstClass);
				}
			}

			// The conversation window: the speaker's box shows the line, the player's box lists the responses.
			UIConversationManager conversation = AddWired<UIConversationManager>(UIWindowsRoot, "UIConversationManager");
			UnityEngine.Object.DestroyImmediate(conversation.SpeakerBox.Responses.gameObject);
			conversation.SpeakerBox.Responses = null;
			UIConversationResponses responses = conversation.PlayerBox.Responses;
			UIConversationResponse response = AddWired<UIConversationResponse>(responses.gameObject, "Response");
			response.Label.gameObject.AddComponent<UIImageButtonRevised>();
			response.Label.gameObject.AddComponent<UIGlossaryEnabledLabel>();
			responses.RootPopulatedObject = response.gameObject;
			// The action bar follows the party member selected in the party windows: it sits under that selector,
			// with a main row and one submenu row, each filled with button sets from its template.
			if (TalkingItemManager.Instance == null)
			{
				CreateManager<TalkingItemManager>("TalkingItemManager");
			}
			UIAbilityBar bar = AddWired<UIAbilityBar>(globalSelection.gameObject, "UIAbilityBar");
			bar.Rows = new UIAbilityBarRow[] { AbilityBarRow(bar, "MainRow"), AbilityBarRow(bar, "Subrow") };
			foreach (UIAbilityBarButton prefab in new UIAbilityBarButton[] { bar.ButtonPrefab, bar.SubmenuButtonPrefab, bar.SpellSubmenuButtonPrefab, bar.EmpowerButtonPrefab })
			{
				prefab.gameObject.AddComponent<UIMultiSpriteImageButton>();
				prefab.gameObject.SetActive(false);
			}
			// The ability tree window (level-up picks and class previews): a background row a power level, and the
			// tree that its node populator fills with one node a pickable ability of the class, under a frame hidden while empty.
			UIAbilitySelectionManager selection = AddWired<UIAbilitySelectionManager>(UIWindowsRoot, "UIAbilitySelectionManager");
			UICharacterCreationAbilityTree abilityTree = selection.AbilityTree;
			abilityTree.transform.SetParent(selection.Window.transform, false);
			UICharacterCreationAbilityTreeRowPopulator rows = (UICharacterCreationAbilityTreeRowPopulator)GetField(abilityTree, "m_rowPopulator");
			rows.RootPopulatedObject = Template<UICharacterCreationAbilityTreeBackgroundRow>(rows.gameObject, "BackgroundRow");
			((UIWidget)GetField(rows.RootPopulatedObject.GetComponent<UICharacterCreationAbilityTreeBackgroundRow>(), "m_newPowerLevel")).gameObject.AddComponent<UIActionBarTooltipTrigger>();
			UICharacterAbilityTreeShowHide frame = AddWired<UICharacterAbilityTreeShowHide>(abilityTree.gameObject, "TreeFrame");
			frame.ShowHideObjects = new GameObject[] { new GameObject("FrameArt"), new GameObject("FrameTitle") };
			Array.ForEach(frame.ShowHideObjects, art => art.transform.SetParent(frame.transform, false));
			UITree tree = AddWired<UITree>(frame.gameObject, "Tree");
			tree.gameObject.AddComponent<UICharacterCreationAbilityTreeNodePopulator>();
			GameObject node = new GameObject("AbilityNode");
			node.transform.SetParent(tree.transform, false);
			SetField(node.AddComponent<UIAbilitySelectionAbilitySetter>(), "m_descriptionPane", AddWired<UIAbilityDescriptionPane>(selection.Window, "DescriptionPane"));
			node.AddComponent<UICharacterCreationAbilityTreeNode>();
			GameObject linesReciever = new GameObject("LinesReciever");
			linesReciever.transform.SetParent(node.transform, false);
			SetField(node.AddComponent<UITreeNode>(), "m_linesReciever", linesReciever.transform);
			foreach (MonoBehaviour component in node.GetComponents<MonoBehaviour>())
			{
				Wire(component, 2);
			}
			node.GetComponent<UITreeNode>().Lines.RootPopulatedObject = Template<UITreeLine>(node.GetComponent<UITreeNode>().Lines.gameObject, "Line");
			tree.RootPopulatedObject = node;
			UIWindowsRoot.SetActive(true);
			log.WriteLine("ui: window manager and " + UIWindowsRoot.GetComponentsInChildren<UIHudWindow>(true).Length + " window(s)");
		}

		static partial void AddComponentsUI(GameObject character, bool isPlayer)
		{
			// The portrait of the player's record, which the creation and level-up windows read (CharacterCreationCharacter.GetFrom).
			if (character.GetComponent<CharacterStats>().CharacterStatsData.ID == PlayerCharacterID)
			{
				character.AddComponent<Portrait>();
			}
		}

		/// <summary>
		/// A child object holding T, its widget fields wired to child objects as the scene file has them.
		/// </summary>
		static T AddWired<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			T component = go.AddComponent<T>();
			Wire(component, 3);
			return component;
		}

		/// <summary>
		/// A serialized private field, as the scene file sets it.
		/// </summary>
		static object GetField(Component component, string name)
		{
			return component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(component);
		}

		static void SetField(Component component, string name, object value)
		{
			component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
		}

		/// <summary>
		/// A row of the action bar with its button set template, whose leader icon's background shows its text tooltip.
		/// </summary>
		static UIAbilityBarRow AbilityBarRow(UIAbilityBar bar, string name)
		{
			UIAbilityBarRow row = AddWired<UIAbilityBarRow>(bar.gameObject, name);
			row.RootPopulatedObject = Template<UIAbilityBarButtonSet>(row.gameObject, "ButtonSet");
			row.RootPopulatedObject.GetComponent<UIAbilityBarButtonSet>().LeaderIcon.Background.gameObject.AddComponent<UIActionBarTooltipTrigger>();
			return row;
		}

		/// <summary>
		/// A creation page's description panel, which describes the page's choice (a skill with its assist bar's pips).
		/// </summary>
		static void DescriptionPanel(UICharacterCreationController page)
		{
			page.DescriptionPanel = AddWired<UIPanel>(page.gameObject, "DescriptionPanel");
			UICharacterCreationDescriptionWindow window = AddWired<UICharacterCreationDescriptionWindow>(page.DescriptionPanel.gameObject, "DescriptionWindow");
			UIPipBar pips = (UIPipBar)GetField((Component)GetField(window, "m_skillAssistContent"), "m_advancedAssistProgressBar");
			pips.RootPopulatedObject = Template<UIPipBarPip>(pips.gameObject, "Pip");
		}

		/// <summary>
		/// A creation page's list of buttons, one a value of the type, filled when the page is shown.
		/// </summary>
		static void EnumSetters(GameObject page, UICharacterCreationEnumSetter.EnumType type)
		{
			UICharacterCreationPopulateEnumSetters setters = AddWired<UICharacterCreationPopulateEnumSetters>(page, type + "Setters");
			setters.Type = type;
			setters.RootPopulatedObject = Template<UICharacterCreationEnumSetter>(setters.gameObject, type + "Setter");
			setters.RootPopulatedObject.AddComponent<UIMultiSpriteImageButton>();
		}

		/// <summary>
		/// A label widget: a text object with the widget that fills it.
		/// </summary>
		static T Label<T>(GameObject parent, string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			go.AddComponent<TMPro.TextMeshPro>();
			return go.AddComponent<T>();
		}

		/// <summary>
		/// An item template (kept under its grid, hidden by the grid on awake) holding T, wired.
		/// </summary>
		static GameObject Template<T>(GameObject grid, string name) where T : Component
		{
			return AddWired<T>(grid, name).gameObject;
		}

		/// <summary>
		/// Gives each unset widget field (a component or game object, public or serialized) its own child object,
		/// down to the given depth; unset lists start empty.
		/// </summary>
		static void Wire(Component component, int depth)
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}
					object value = field.GetValue(component);
					Type fieldType = field.FieldType;
					if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					{
						if (value == null)
						{
							field.SetValue(component, Activator.CreateInstance(fieldType));
						}
						continue;
					}
					if (value != null && !(value is UnityEngine.Object && (UnityEngine.Object)value == null))
					{
						continue;
					}
					if (fieldType == typeof(GameObject))
					{
						GameObject child = new GameObject(field.Name);
						child.transform.SetParent(component.transform, false);
						field.SetValue(component, child);
					}
					else if (depth > 0 && typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract
						&& fieldType != typeof(Transform) && !fieldType.IsSubclassOf(typeof(UIHudWindow)))
					{
						GameObject child = new GameObject(field.Name);
						child.transform.SetParent(component.transform, false);
						Component added = child.AddComponent(fieldType);
						field.SetValue(component, added);
						Wire(added, depth - 1);
					}
				}
			}
		}
	}
}
