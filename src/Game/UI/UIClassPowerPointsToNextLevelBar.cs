/*
 * Scales this object horizontally to show progress from the current class power level toward the
 * next one, and places divider children at each point step inside the bar. Points come from a live
 * character or from creation data. The progression data turns the points into a level and the
 * point bounds of that level and the next. Class selection changes rerun ReloadCharacter.
 */
using System;

using Game;
using UnityEngine;

using Onyx;
using GameData=Game.GameData;

namespace Game.UI
{
  [ClassTooltip("Stretches the object as a progress bar for points to the next power level.")]
  [Obsolete("The new multiclassing system does not use power points.")]
  [DesignerObsolete("The new multiclassing system does not use power points.")]
  public class UIClassPowerPointsToNextLevelBar : UIParentCharacterSelectorListener
  {
    #region Inspector Fields
    [Tooltip("The pixel length of the bar when fully filled.")]
    public int FullLength;
    [Tooltip("If set, will include the predicted gains from the current Level Up class selection.")]
    public bool IncludeLevelUpPrediction;
    [SerializeField]
    private UIBarDividerPopulator m_dividerPopulator;
    #endregion

    #region Fields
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

      GameData.CharacterClass classSelection = m_parentClassSelector.SelectedObject.Type;
      int currentPowerPoints = 0;
      int levelUpPowerPoints = 0;
      // An Invalid class skips both lookups, so the bar is computed from zero points.
      if (classSelection != GameData.CharacterClass.Invalid)
      {
        if (ParentInstanceSelector != null)
        {
          levelUpPowerPoints = currentPowerPoints = ParentInstanceSelector.SelectedObject.GetClassPowerPoints(classSelection);
        }
        else
        {
          CharacterClassLevelData levelData;
          if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject.AllClassLevelData.TryGetValue(classSelection, out levelData))
          {
            currentPowerPoints = levelData.GetClassPowerPoints();
            // With or without IncludeLevelUpPrediction, the fill is computed from the earned points.
            levelUpPowerPoints = currentPowerPoints;
          }
        }
      }

      // Mathf.Max keeps the level at 0 or above, so a negative level from the lookup is treated as
      // level 0.
      int classPowerLevel = Mathf.Max(0, GameData.CharacterProgressionGameData.Instance.GetPowerLevelFromPointCount(currentPowerPoints));

      int minForCurrentLevel = GameData.CharacterProgressionGameData.Instance.GetMinPowerPointsNeededForLevel(classPowerLevel);
      int minForNextLevel = GameData.CharacterProgressionGameData.Instance.GetMinPowerPointsNeededForLevel(classPowerLevel+1);

      // Example: if level 2 starts at 10 points and level 3 at 16, maxValue is 6; with 13 points
      // currentValue is 13 - 10 = 3.
      int maxValue = minForNextLevel - minForCurrentLevel; // This is the total gap in levels.
      int currentValue = Mathf.Clamp(levelUpPowerPoints - minForCurrentLevel, 0, maxValue);

      if (m_dividerPopulator)
      {
        // One divider fewer than the gap in points: a gap of 6 asks for 5 dividers, one between
        // each pair of adjacent points.
        m_dividerPopulator.Populate(maxValue - 1);
        int index = 0;
        foreach (var child in m_dividerPopulator.ActiveChildren)
        {
          // Dividers sit at fractions (index + 1) / maxValue of FullLength from this object's x:
          // with FullLength 200 and gap 6 they land at about 33, 67, 100, 133 and 167.
          child.transform.localPosition = new Vector3(this.transform.localPosition.x + (FullLength * ((index + 1f)/ (maxValue))), child.transform.localPosition.y, child.transform.localPosition.z);
          ++index;
        }
      }

      // The bar's x scale is the filled share of FullLength: 200 * 3 / 6 gives 100, half full,
      // while y and z are kept.
      transform.localScale = new Vector3((FullLength * currentValue)/(float)maxValue, this.transform.localScale.y, this.transform.localScale.z);
    }

    public override void FindParent()
    {
      UIParentSelectorListener<GameData.CharacterClassGameData>.FindAndSubscribe(
        ref m_parentClassSelector,
        this.transform,
        NotifySelectionChanged);

      base.FindParent();
    }
    #endregion
  }
}
