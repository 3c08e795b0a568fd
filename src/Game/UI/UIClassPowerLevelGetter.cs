/*
 * Shows the class power level for the selected character and class as a bullet followed by a Roman
 * numeral, optionally followed by the class's power pool name. The class selector is found once in
 * FindParent, and its changes rerun ReloadCharacter. OnyxDestroy removes that subscription.
 */
using Game;
using TMPro;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [RequireComponent(typeof(TextMeshPro))]
  [ClassTooltip("Displays the Level of the selected Class Power Pool for the selected Character.")]
  public class UIClassPowerLevelGetter : UIParentCharacterSelectorListener
  {
    #region Inspector Fields
    [SerializeField]
    private bool m_includeName;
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

      int classPowerLevel = 0;
      if (ParentInstanceSelector != null)
      {
        // A live character is asked for its power level in the selected class type.
        classPowerLevel = ParentInstanceSelector.SelectedObject.GetClassPowerLevel(m_parentClassSelector.SelectedObject.Type);
      }
      else
      {
        CharacterClassLevelData levelData;
        if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject.AllClassLevelData.TryGetValue(m_parentClassSelector.SelectedObject.Type, out levelData))
        {
          // For creation data the class entry only gates the lookup: the level comes from the
          // progression table using the multiclass flag and total character level, so every class
          // that has an entry shows the same value.
          classPowerLevel = GameData.CharacterProgressionGameData.Instance.GetClassPowerLevel(ParentCreationSelector.SelectedObject.IsMulticlassed(), ParentCreationSelector.SelectedObject.GetCharacterLevel());
        }
      }
      
      // The text is " • " and the numeral, e.g. " • " plus the numeral for 2, with a space and the
      // pool name appended when m_includeName is set.
      string name = " • " + RomanNumeral.Convert(classPowerLevel);
      if (m_includeName)
      {
        name += " " + m_parentClassSelector.SelectedObject.GetPowerPoolName();
      }

      m_label.text = name;
    }
    
    public override void FindParent()
    {
      // The lookup and subscription happen only while the field is null, so calling FindParent
      // again adds no second handler.
      if (m_parentClassSelector == null)
      {
        m_parentClassSelector = UIWindowManager.FindParentISelectAnObject<GameData.CharacterClassGameData>(this.transform);
        m_parentClassSelector.OnSelectedObjectChanged.Subscribe(NotifySelectionChanged);
      }

      base.FindParent();
    }
    #endregion
  }
}
