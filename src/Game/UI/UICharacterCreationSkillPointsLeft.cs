/*
 * Shows "0" or "1" as the skill points left. The label reads "0" once the owner's character has an
 * active or passive selection of a kind this label is set to count.
 */
using UnityEngine;
using TMPro;
using Onyx;
using Game.GameData;

namespace Game.UI
{
  [RequireComponent(typeof(TextMeshPro))]
  public class UICharacterCreationSkillPointsLeft : UICharacterCreationElement
  {
    TextMeshPro m_label;
    public bool ShowPassive;
    public bool ShowActive = true;
    
    public override void SignalValueChanged(ValueType type)
    {
      if(type == ValueType.Skill || type == ValueType.All)
      {
        if(!m_label)
          m_label = GetComponent<TextMeshPro>();
        var hasOneSelected = ((!Owner.SelectedObject.ActiveSkillSelection.IsEmpty() && ShowActive) || (!Owner.SelectedObject.PassiveSkillSelection.IsEmpty() && ShowPassive));
        m_label.text = hasOneSelected ? "0" : "1";
      }
    }
  }
}
