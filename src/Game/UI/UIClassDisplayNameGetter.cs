/*
 * Shows the localized display name of the class picked by the nearest parent class selector,
 * inflected for the selected character's gender. FindParent hooks the class selector, a change
 * there reruns ReloadCharacter, and OnyxDestroy unhooks it. The gender is taken from a live
 * character first, then from creation data, and falls back to Neuter.
 */
using Game;
using Onyx;
using UnityEngine;

using GameData=Game.GameData;

namespace Game.UI
{
  [RequireComponent(typeof(DatabaseStringLabel))]
  [ClassTooltip("Displays the Display Name of the selected Character Class.")]
  public class UIClassDisplayNameGetter : UIParentCharacterSelectorListener
  {
    #region Fields
    private DatabaseStringLabel m_label;
    private ISelectAnObject<GameData.CharacterClassGameData> m_parentClassSelector;
    #endregion

    #region General Functions
    protected override void OnyxDestroy()
    {
      if (m_parentClassSelector != null)
      {
        OnyxEventUtility.UnsubscribeSafe(m_parentClassSelector.OnSelectedObjectChanged, OnSelectedCharacterClassChanged);
      }

      base.OnyxDestroy();
    }

    public override void FindParent()
    {
      UIParentSelectorListener<GameData.CharacterClassGameData>.FindAndSubscribe(
        ref m_parentClassSelector,
        this.transform,
        OnSelectedCharacterClassChanged);

      base.FindParent();
    }
    
    private void OnSelectedCharacterClassChanged()
    {
      ReloadCharacter();
    }
    
    protected override void ReloadCharacter()
    {
      base.ReloadCharacter();

      if (m_label == null)
      {
        // Fetched lazily, and GetOrAddComponent adds the label when it is missing.
        m_label = ResourceManager.GetOrAddComponent<DatabaseStringLabel>(gameObject);
      }

      // The order of checks matters: a selected live character overrides creation data, and Neuter
      // is used only when neither has a selection.
      GameData.Gender gender = GameData.Gender.Neuter;
      if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
      {
        gender = ParentInstanceSelector.SelectedObject.Gender;
      }
      else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
      {
        gender = (GameData.Gender)ParentCreationSelector.SelectedObject.Gender;
      }

      // The class selector and its selection are used without a null check, so both must exist by
      // the time a reload runs.
      m_label.SetString(m_parentClassSelector.SelectedObject.CharacterClassComponent.DisplayNameStringTable, m_parentClassSelector.SelectedObject.DisplayName, gender);
    }
    #endregion
  }
}
