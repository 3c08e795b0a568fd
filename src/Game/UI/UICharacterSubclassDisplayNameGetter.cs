/*
 * Shows the localized display name of the subclass picked by the nearest parent subclass selector,
 * inflected for the selected character's gender. FindParent subscribes to that selector, each
 * selection change reruns ReloadCharacter, and OnyxDestroy removes the subscription. The gender
 * comes from the live character if one is selected, else from character-creation data, else
 * Neuter.
 */
using Game;
using Onyx;
using UnityEngine;

using GameData=Game.GameData;

namespace Game.UI
{
  [RequireComponent(typeof(DatabaseStringLabel))]
  [ClassTooltip("Displays the Display Name of the selected Character Class.")]
  public class UICharacterSubclassDisplayNameGetter : UIParentCharacterSelectorListener
  {
    #region Fields
    private DatabaseStringLabel m_label;
    private ISelectAnObject<GameData.CharacterSubClassGameData> m_parentSubclassSelector;
    #endregion

    #region General Functions
    protected override void OnyxDestroy()
    {
      if (m_parentSubclassSelector != null)
      {
        OnyxEventUtility.UnsubscribeSafe(m_parentSubclassSelector.OnSelectedObjectChanged, OnSelectedCharacterSubclassChanged);
      }

      base.OnyxDestroy();
    }

    public override void FindParent()
    {
      UIParentSelectorListener<GameData.CharacterSubClassGameData>.FindAndSubscribe(
        ref m_parentSubclassSelector,
        this.transform,
        OnSelectedCharacterSubclassChanged);

      base.FindParent();
    }
    
    private void OnSelectedCharacterSubclassChanged()
    {
      ReloadCharacter();
    }
    
    protected override void ReloadCharacter()
    {
      base.ReloadCharacter();

      if (m_label == null)
      {
        // Cached on first use, and GetOrAddComponent adds the label when the object lacks one.
        m_label = ResourceManager.GetOrAddComponent<DatabaseStringLabel>(gameObject);
      }
      
      // The instance selection wins over the creation selection, and with neither selected, Neuter
      // is passed.
      GameData.Gender gender = GameData.Gender.Neuter;
      if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
      {
        gender = ParentInstanceSelector.SelectedObject.Gender;
      }
      else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
      {
        gender = (GameData.Gender)ParentCreationSelector.SelectedObject.Gender;
      }
      
      // Expects the subclass selector to be found and to hold a selection whenever a reload runs,
      // because both are dereferenced here without a check.
      m_label.SetString(m_parentSubclassSelector.SelectedObject.CharacterSubClassComponent.DisplayNameStringTable, m_parentSubclassSelector.SelectedObject.DisplayName, gender);
    }
    #endregion
  }
}
