/*
 * Builds one clone per character class, optionally sorted by name, and can leave out the class
 * already picked as the first class or classes the selected character lacks. In active-class mode
 * the list reloads on the selector listener's OnReload; otherwise it reloads on Awake. It also
 * reloads on every enable. Clones with a UICharacterCreationClassSetter report class picks to
 * HandleClassSet. That method retitles the creation window for multiclass characters.
 */
using System;
using Onyx;
using Game.GameData;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Game.UI
{
	[ClassTooltip("Populates the specified child for each character class in the game.")]
	public class UIClassesPopulator : UIPopulator
	{
		[SerializeField]
		[HeaderAttribute("Options")]
		[Tooltip("If set, will only include active classes for the selected character.")]
		private bool m_onlyCharacterActiveClasses = false;

		[Tooltip("If set, will make the first class disabled.")]
		[SerializeField]
		private bool m_pickSecondClass = false;

		[Tooltip("If set, will populate classes in alphabetical order by display name.")]
		[SerializeField]
		private bool m_alphabeticalSort = false;

		/// <summary>
		/// Each read clears and refills one static list shared by every instance, so the result is
		/// only valid until the next read.
		/// </summary>
		private List<UICharacterCreationClassSetter> m_classSetterEntries
		{
			get
			{
				s_classSetterEntries.Clear();
				s_classSetterEntries.AddRange(m_clones.Select(s_classSetterExtract));
				return s_classSetterEntries;
			}
		}

		private UIParentCharacterSelectorListener m_selectorListener;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			// Active-class mode needs a parent character, so loading waits for the listener's
			// reload event instead of running now.
			if (m_onlyCharacterActiveClasses)
			{
				m_selectorListener = ResourceManager.GetOrAddComponent<UIParentCharacterSelectorListener>(gameObject);
				m_selectorListener.OnReload.Subscribe(Reload);
			}
			else
			{
				Reload();
			}
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();

			Reload();
		}

		protected override void OnyxDestroy()
		{
			// m_classSetterEntries is rebuilt on each access inside this loop, and every clone's
			// setter is unsubscribed before the base teardown.
			for (int i = 0; i < m_classSetterEntries.Count; ++i)
			{
				if (m_classSetterEntries[i] != null && m_classSetterEntries[i].OnClassSet != null)
				{
					m_classSetterEntries[i].OnClassSet.Unsubscribe(HandleClassSet);
				}
			}

			base.OnyxDestroy();
		}

		#region UIPopulator implementation

		protected override void InitClone(GameObject clone)
		{
			base.InitClone(clone);

			// Clones without a class setter are still used but never report class picks.
			UICharacterCreationClassSetter class_setter = clone.GetComponent<UICharacterCreationClassSetter>();

			if (class_setter != null)
			{
				class_setter.OnClassSet.Subscribe(HandleClassSet);
			}
		}

		#endregion

		#region Private Methods

		private static System.Func<GameObject, UICharacterCreationClassSetter> s_classSetterExtract = go => go.GetComponent<UICharacterCreationClassSetter>();
		private static List<UICharacterCreationClassSetter> s_classSetterEntries = new List<UICharacterCreationClassSetter>();

		static int CompareClassesByName(CharacterClass c1, CharacterClass c2)
		{
			return c1.ToString().CompareTo(c2.ToString());
		}

		private void Reload()
		{
			ClearClones();

			// The loop walks the enum from Fighter up to the value 11 and stores value v at index
			// v - 1, so the array holds 11 consecutive class values.
			CharacterClass[] classes = new CharacterClass[11];
			for (CharacterClass i = CharacterClass.Fighter; (int)i <= classes.Length; ++i)
			{
				classes[(int)i - 1] = i;
			}

			// Sorts by the enum's ToString text, not by localized display name.
			if (m_alphabeticalSort)
			{
				Array.Sort(classes, CompareClassesByName);
			}

			CharacterClass character_class = CharacterClass.None;
			// In second-class mode the active character's first selected class is read here, and
			// the loop below skips it.
			if (m_pickSecondClass)
			{
				character_class = UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.ClassSelections[0].Type;
			}

			// The listener is asked to find its parent before any selection is read.
			if (m_selectorListener != null)
			{
				m_selectorListener.CheckFindParent();
			}
			// Populate(0) empties the clone list; each included class then adds one clone through
			// ActivateClone.
			Populate(0);
			for (int j = 0; j < classes.Length; j++)
			{
				CharacterClass characterClass = classes[j];
				bool hasClass = false;
				// With no second-class mode character_class stays None, so no class is skipped.
				if (character_class != classes[j])
				{
					// With no listener every class counts as owned. Otherwise the creation
					// selector's per-class level data is checked first, then the instance
					// selector. When neither has a selection, hasClass stays false.
					if (m_selectorListener == null)
					{
						hasClass = true;
					}
					else if (m_selectorListener.ParentCreationSelector != null && m_selectorListener.ParentCreationSelector.SelectedObject != null)
					{
						CharacterClassLevelData classLevelData;
						if (m_selectorListener.ParentCreationSelector.SelectedObject != null &&
						    m_selectorListener.ParentCreationSelector.SelectedObject.AllClassLevelData.TryGetValue(
							    characterClass, out classLevelData))
						{
							hasClass = classLevelData.HasClass();
						}
					}
					else if (m_selectorListener.ParentInstanceSelector != null && m_selectorListener.ParentInstanceSelector.SelectedObject != null)
					{
						hasClass = m_selectorListener.ParentInstanceSelector.SelectedObject != null &&
						       m_selectorListener.ParentInstanceSelector.SelectedObject.HasClass(characterClass);
					}
					bool include = true;
					// hasClass only filters the list in active-class mode; otherwise every
					// non-skipped class is included.
					if (m_onlyCharacterActiveClasses)
					{
						include = (include && hasClass);
					}
					if (include)
					{
						ISelectAnObjectMutable<CharacterClassGameData> newItem = ActivateClone<ISelectAnObjectMutable<CharacterClassGameData>>();
						newItem.SelectedObject = CustomGameDataLookup.GetCharacterClassGameDataObject(classes[j]);
						if (newItem is Component)
						{
							((Component)(object)newItem).gameObject.name = newItem.SelectedObject.GetDisplayName();
						}
					}
				}
			}
		}

		private void HandleClassSet(UICharacterCreationClassSetter setter)
		{
			// Acts only while the creation window exists and is active in the window manager.
			if (UISingletonHudWindow<UICharacterCreationManager>.Instance && SingletonBehavior<UIWindowManager>.Instance.IsWindowActive(typeof(UICharacterCreationManager)))
			{
				CharacterCreationCharacter character = UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
				if (character.IsMulticlassCharacter)
				{
					// Picks one title string id when the second class selection is filled and
					// another when it is empty.
					int right_title_index = !DataObject.IsNullOrEmpty(character.ClassSelections[1]) ? 3192 : 3191;
					UISingletonHudWindow<UICharacterCreationManager>.Instance.OverrideWindowTitle(right_title_index, GuiStringTable.GetText(3190));
				}
				else
				{
					UISingletonHudWindow<UICharacterCreationManager>.Instance.ResetWindowTitle();
				}
			}
		}

		#endregion
	}
}
