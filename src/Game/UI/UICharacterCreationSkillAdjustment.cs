/*
 * A plus or minus button for picking the character's single active skill or single passive skill
 * during character creation. A positive Adjustment puts this skill into the matching slot when
 * that slot is empty, and a negative one empties the slot when it holds this skill. After a click
 * it tells the creation manager that the skill value changed and shows the skill's description.
 * SignalValueChanged enables the button only when its own move is allowed.
 */
using UnityEngine;

namespace Game.UI
{
  public class UICharacterCreationSkillAdjustment : UIParentSelectorListener<Game.GameData.SkillGameData>
  {
    public int Adjustment = 1;
    Game.GameData.SkillGameDataReference m_skill = new Game.GameData.SkillGameDataReference();

    /// <summary>
    /// Falls back to SkillGameData.Empty when the reference field is null.
    /// </summary>
    public Game.GameData.SkillGameData Skill { get { return m_skill != null ? m_skill.Data : Game.GameData.SkillGameData.Empty; } set { m_skill.Assign(value); } }

    protected override void NotifySelectionChanged(Game.GameData.SkillGameData skill)
    {
      m_skill.Assign(skill);
    }

    void OnClick()
    {
      bool isIncrement = Adjustment > 0;
      if (isIncrement == true && IncAllowed() == true)
      {
        if (m_skill.ActiveSkill == true)
          UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.ActiveSkillSelection = Skill;
        else if (m_skill.ActiveSkill == false)
          UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.PassiveSkillSelection = Skill;
      }
      else if (isIncrement == false && DecAllowed() == true)
      {
        if (Skill.ActiveSkill == true)
          UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.ActiveSkillSelection = Game.GameData.SkillGameData.Empty;
        else if (Skill.ActiveSkill == false)
          UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.PassiveSkillSelection = Game.GameData.SkillGameData.Empty;
      }
      UISingletonHudWindow<UICharacterCreationManager>.Instance.SignalValueChanged(UICharacterCreationElement.ValueType.Skill);
      UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController().DescriptionWindow.Set(Skill);
    }

    public void SignalValueChanged()
    {
      // An Adjustment of 0 matches neither branch, so such a button stays disabled. For example,
      // an Adjustment of -1 is enabled when the active slot holds this active skill.
      bool isValid = (Adjustment > 0 && IncAllowed() == true) || (Adjustment < 0 && DecAllowed() == true);
      GetComponent<UIMultiSpriteImageButton>().enabled = isValid;
    }

    bool IncAllowed()
    {
      // A slot accepts a skill only while it is empty, so a different skill can be chosen only
      // after the current one is removed.
      if (UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.ActiveSkillSelection.IsEmpty() == true && Skill.ActiveSkill == true)
        return true;
      else if (UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.PassiveSkillSelection.IsEmpty() == true && Skill.ActiveSkill == false)
        return true;
      return false;
    }

    bool DecAllowed()
    {
      if (Skill.ActiveSkill == true && UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.ActiveSkillSelection == Skill)
        return true;
      else if (Skill.ActiveSkill == false && UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.PassiveSkillSelection == Skill)
        return true;
      return false;
    }
  }
}
