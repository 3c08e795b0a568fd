/*
 * A toggle that represents one subclass for the class in slot m_classIndex. When set, it writes
 * that subclass into the character's class level data for the class. A new subclass signals the
 * owner and shows its description, and when this is the first slot it also deselects the second
 * class. It then clears the ability selections tied to that class. The label follows
 * SelectedObject, and the toggle reads as selected when the character's current subclass matches
 * it.
 */
using Newtonsoft.Json;
using Onyx;
using TMPro;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
  public class UICharacterCreationSubclassSetter : UICharacterCreationToggleSetter, ISelectAnObjectMutable<CharacterSubClassGameData>
  {
    [SerializeField]
    private int m_classIndex;
    [SerializeField]
    private TextMeshPro m_label;

    CharacterSubClassGameData m_subclass;

    OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

    public CharacterSubClassGameData SelectedObject
    {
      get
      {
        return m_subclass;
      }
      set
      {
        // The change event and the label update both run only on a real change.
        if (m_subclass.IsNot(value))
        {
          m_subclass = value;
          OnSelectedObjectChanged.Trigger();
          NotifySelectionChanged(m_subclass);
        }
      }
    }

    public OnyxEvent OnSelectedObjectChanged
    {
      get
      {
        return m_onSelectedObjectChanged;
      }
    }

    protected override bool GetIsSelected()
    {
      return (SelectedObject.IsNot(null) && CurrentSubclass.Is(SelectedObject));
    }

    CharacterSubClassGameData CurrentSubclass
    {
      get
      {
        // When ClassSelections has no entry at m_classIndex, reads return Empty and writes are
        // dropped.
        if (m_character != null && m_classIndex < m_character.ClassSelections.Length)
        {
          var classData = m_character.ClassSelections[m_classIndex];
          return m_character.AllClassLevelData[classData].CharacterSubClass;
        }
        return CharacterSubClassGameData.Empty;
      }
      set
      {
        if (m_character != null && m_classIndex < m_character.ClassSelections.Length)
        {
          var classData = m_character.ClassSelections[m_classIndex];
          m_character.AllClassLevelData[classData].CharacterSubClass = value;
        }
      }
    }

    public override void SetIfUndefined()
    {
      // Writes this subclass only when the slot has none yet, so an existing choice is kept.
      if (CurrentSubclass.IsNullOrEmpty())
      {
        Set();
      }
    }

    public override void Set()
    {
      if (CurrentSubclass.IsNot(SelectedObject))
      {
        var controller = Owner;
        CurrentSubclass = SelectedObject;
        controller.SignalValueChanged(UICharacterCreationElement.ValueType.Subclass);
        controller.DescriptionWindow.Set(SelectedObject);

        //deselect second class if we change the first class's subclass
        if (m_classIndex == 0)
        {
          m_character.DeselectClass(1);
          controller.SignalValueChanged(UICharacterCreationElement.ValueType.Class);
        }

        // clear ability selections
        var classData = m_character.ClassSelections[m_classIndex];
        // Each ability selection state whose class matches this slot's class type has its chosen
        // abilities emptied.
        if (!classData.IsNullOrEmpty())
        {
          for (int i = 0; i < m_character.AbilitySelectionStates.Count; i++)
          {
            if (m_character.AbilitySelectionStates[i].CharacterClass == classData.Type)
            {
              m_character.AbilitySelectionStates[i].SelectedAbilities.Clear();
            }
          }
        }
      }
    }

    private void NotifySelectionChanged(CharacterSubClassGameData subclassData)
    {
      m_label.text = IDisplayNameUtilities.GetName(subclassData);
    }
  }
}
