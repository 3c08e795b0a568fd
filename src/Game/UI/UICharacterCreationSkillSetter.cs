/*
 * Exposes one skill as a selectable object. When set as the creation choice, it signals a skill
 * change to its owner and shows that skill's description. On skill or full-refresh signals, it
 * makes every child adjustment button recheck whether it may be enabled.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
  public class UICharacterCreationSkillSetter : UICharacterCreationElementSetter, ISelectAnObjectMutable<SkillGameData>
  {
    SkillGameDataReference m_skill = new SkillGameDataReference();
    
    /// <summary>
    /// The setter triggers the change event even when the same skill is assigned again.
    /// </summary>
    public SkillGameData SelectedObject { get { return m_skill != null ? m_skill.Data : SkillGameData.Empty; } set { m_skill.Assign(value); m_onSelectedObjectChanged.Trigger(); } }
    OnyxEvent ISelectAnObject<SkillGameData>.OnSelectedObjectChanged { get { return m_onSelectedObjectChanged; } }
    OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

    void NotifySelectionChanged(SkillGameData skill)
    {
      m_skill.Assign(skill);
    }

    public override void Set()
    {
      Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Skill);
      Owner.DescriptionWindow.Set(SelectedObject);
    }
   
    public override void SignalValueChanged(ValueType type)
    {
      base.SignalValueChanged(type);
      switch (type)
      {
        case ValueType.Skill:
        case ValueType.All:
          var children = GetComponentsInChildren<UICharacterCreationSkillAdjustment>();
          for (int i = 0; i < children.Length; ++i)
            children[i].SignalValueChanged();
          break;
        default:
          break;
      }
    }
  }
}
