/*
 * Sets a label to the value of the skill picked by a parent skill selector. FindParent subscribes
 * to that selector, OnyxDestroy unsubscribes, and every skill change reloads the label. During
 * level-up the value is the active character's stored value, plus one pending point when that
 * skill is the chosen active or passive skill. Otherwise it is calculated from the parent instance
 * selector's character.
 */
using UnityEngine;
using Game.GameData;
using TMPro;

namespace Game.UI
{
  public class UICharacterCreationSkillGetter : UIParentCharacterSelectorListener
  {
    TextMeshPro m_label;
    ISelectAnObject<SkillGameData> m_skillParent;

    protected override void OnyxDestroy()
    {
      if (m_skillParent != null)
      {
        m_skillParent.OnSelectedObjectChanged.UnsubscribeSafe(OnSelectedSkillChanged);
      }
      base.OnyxDestroy();
    }

    public override void FindParent()
    {
      UIParentSelectorListener<SkillGameData>.FindAndSubscribe(ref m_skillParent, transform, OnSelectedSkillChanged, false);
      base.FindParent();
    }

    void OnSelectedSkillChanged()
    {
      ReloadCharacter();
    }

    protected override void ReloadCharacter()
    {
      base.ReloadCharacter();

      // Parent lookup may not have run yet, and m_skillParent is read just below.
      CheckFindParent();

      if (!m_label)
      {
        m_label = GetComponent<TextMeshPro>();
      }

      // With no skill selected, the label shows "--" instead of a number.
      if (m_skillParent == null || Onyx.DataObject.IsNullOrEmpty(m_skillParent.SelectedObject))
      {
        m_label.text = "--";
        return;
      }

      if (UISingletonHudWindow<UICharacterCreationManager>.Instance.CreationType == UICharacterCreationManager.CharacterCreationType.LevelUp)
      {
        //case 21119. Grant + 1 skill for new points for active characters. but don't actually add them to character yet.
        if (UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter != null)
        {
          var activeChar = UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
          var value = activeChar.SkillValues[m_skillParent.SelectedObject];
          if (activeChar.ActiveSkillSelection.Equals(m_skillParent.SelectedObject)
              || activeChar.PassiveSkillSelection.Equals(m_skillParent.SelectedObject))
          {
            // For example, a stored 2 for the chosen skill shows as 3. The point is only displayed
            // and is not added to SkillValues.
            value += 1;
          }

          // Positive values are bolded with rich-text tags, while 0 or less stays plain.
          if (value > 0)
          {
            m_label.text = string.Concat("<b>", IntUtils.ToStringLocal(value), "</b>");
          }
          else
          {
            m_label.text = IntUtils.ToStringLocal(value);
          }
        }
      }
      else if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
      {
        m_label.text = IntUtils.ToStringLocal(ParentInstanceSelector.SelectedObject.CalculateSkill(m_skillParent.SelectedObject, null));
      }
    }
  }
}
