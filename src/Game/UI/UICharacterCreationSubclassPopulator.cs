/*
 * Drives a sibling subclass populator from the creation owner's state. A class change points the
 * populator at the class in slot m_classIndex, and a subclass change hands it a ban list. Only the
 * second slot (index 1) receives bans, collected from every subclass already selected for the
 * character, so the first slot's list is always empty.
 */
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
  [RequireComponent(typeof(UICharacterClassSubclassPopulator))]
  public class UICharacterCreationSubclassPopulator : UICharacterCreationElement
  {
    [SerializeField, Tooltip("Which class this populator should look at - the first class (0), or the second (1).")]
    private int m_classIndex;
    private UICharacterClassSubclassPopulator m_subclassPopulator;
    /// <summary>
    /// The populator copies this list into its own, so clearing it here later does not alter an
    /// applied ban list.
    /// </summary>
    private static List<CharacterSubClassGameData> s_banList = new List<CharacterSubClassGameData>();

    public override void SignalValueChanged(ValueType type)
    {
      base.SignalValueChanged(type);

      if (m_subclassPopulator == null)
        m_subclassPopulator = GetComponent<UICharacterClassSubclassPopulator>();

      if (type == ValueType.Class && m_classIndex < Owner.SelectedObject.ClassSelections.Length)
        m_subclassPopulator.OverrideClass = Owner.SelectedObject.ClassSelections[m_classIndex];

      if (type == ValueType.Subclass)
      {
        s_banList.Clear();
        if (m_classIndex == 1)
        {
          for (int i = 0; i < m_character.SubclassSelections.Count; i++)
          {
            s_banList.AddRange(CharacterSubClassGameData.GetBannedSubclasses(m_character.SubclassSelections[i]));
          }
        }
        m_subclassPopulator.BannedSubclasses = s_banList;
      }
    }
  }
}
