/*
 * Shows "level abbreviation + number" for the class picked by the parent class selector, as
 * reached by the selected character. A live character is asked directly, while creation data is
 * looked up by class type. A zero level can hide the whole object, and changes from either
 * selector rerun ReloadCharacter.
 */
using Game;
using TMPro;
using Onyx;
using UnityEngine;

using GameData=Game.GameData;

namespace Game.UI
{
  [ClassTooltip("Displays the Level of the selected Character Class for the selected Character.")]
  [RequireComponent(typeof(TextMeshPro))]
  public class UIClassLevelGetter : UIParentCharacterSelectorListener
  {
    #region Inspector Fields
    [Tooltip("If set, the widget will be hidden if the level is 0.")]
    [SerializeField]
    private bool m_hideIfZero = true;
    #endregion
    
    #region Fields
    private TextMeshPro m_label;
    private ISelectAnObject<GameData.CharacterClassGameData> m_parentClassSelector;
    #endregion
    
    #region General Functions
    protected override void OnyxDestroy()
    {
      if (m_parentClassSelector != null)
      {
        OnyxEventUtility.UnsubscribeSafe(m_parentClassSelector.OnSelectedObjectChanged, NotifySelectionChanged);
      }

      base.OnyxDestroy();
    }
    
    public override void FindParent()
    {
      UIParentSelectorListener<GameData.CharacterClassGameData>.FindAndSubscribe(
        ref m_parentClassSelector,
        this.transform,
        NotifySelectionChanged);

      base.FindParent();
    }
    
    private void NotifySelectionChanged()
    {
      ReloadCharacter();
    }
    
    protected override void ReloadCharacter()
    {
      base.ReloadCharacter();

      if (m_label == null)
      {
        m_label = this.GetComponent<TextMeshPro>();
      }

      int level = 0;
      // A live character takes precedence and is asked for its level in that class; creation data
      // supplies the level only when it has an entry for the class type, otherwise the level stays
      // 0.
      if (ParentInstanceSelector != null)
      {
        level = ParentInstanceSelector.SelectedObject.GetClassLevel(m_parentClassSelector.SelectedObject);
      }
      else
      {
        CharacterClassLevelData levelData;
        if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject.AllClassLevelData.TryGetValue(m_parentClassSelector.SelectedObject.Type, out levelData))
        {
          level = levelData.GetClassLevel();
        }
      }

      // Hiding deactivates the whole GameObject, children included; a later reload with a nonzero
      // level turns it back on.
      if (level == 0 && m_hideIfZero)
      {
        gameObject.SetActive(false);
      }
      else
      {
        gameObject.SetActive(true);
        // The text is the localized level abbreviation, a space, and the number formatted for the
        // local culture.
        m_label.text = GuiStringTable.GetText((int)GuiStringTable.StringTableDefs.UIKeys.CLASS_LEVEL_LEVEL_ABBR) + " " + level.ToStringLocal();
      }
    }
    #endregion
  }
}
