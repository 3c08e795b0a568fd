/*
 * Whenever the pointer moves over this object, the selected skill's text is shown in the current
 * creation controller's description window. OnyxStart attaches the hover handler, and the skill
 * comes from the parent selector.
 */
using UnityEngine;

namespace Game.UI
{
  public class UICharacterCreationSkillDescPopulator : UIParentSelectorListener<Game.GameData.SkillGameData>
  {
    Game.GameData.SkillGameDataReference m_skill = new Game.GameData.SkillGameDataReference();

    protected override void OnyxStart()
    {
      base.OnyxStart();
      UIEventListener.Get(gameObject).onHover += OnHoverOver;
    }

    public Game.GameData.SkillGameData Skill { get { return m_skill != null ? m_skill.Data : Game.GameData.SkillGameData.Empty; } set { m_skill.Assign(value); } }

    protected override void NotifySelectionChanged(Game.GameData.SkillGameData skill)
    {
      m_skill.Assign(skill);
    }

    void OnHoverOver(GameObject go, bool state)
    {
      // When the hover ends (state false), the description is left as it is.
      if (state == true)
      {
        UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentController().DescriptionWindow.Set(Skill);
      }
    }

  }
}
