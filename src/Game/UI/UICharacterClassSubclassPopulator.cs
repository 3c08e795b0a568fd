/*
 * Fills a list with one cloned entry per subclass of a character class, each entry exposed as a
 * selectable subclass object. The class comes from OverrideClass when it is set, otherwise from
 * the parent selector's selection. A change to the override, the parent selection or the ban list
 * rebuilds the list through Repopulate. A subclass is skipped when it belongs to another class, is
 * in the ban list, or is hidden in character creation. An optional 'None' entry leads the list for
 * classes that do not require a subclass.
 */
using Game.GameData;
using Onyx;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
  [ClassTooltip("Populates for each subclass of the selected class.")]
  public class UICharacterClassSubclassPopulator : UIParentSelectorListenerPopulator<CharacterClassGameData>
  {
    private CharacterClassGameData m_lastSelection = null;
    private CharacterClassGameData m_overrideClass = null;
    private bool m_banListModified = false;
    [SerializeField, Tooltip("Should the populated list include an entry for 'None'?")]
    private bool m_includeNone = true;

    private List<CharacterSubClassGameData> m_bannedSubclasses = new List<CharacterSubClassGameData>();

    /// <summary>
    /// Returning false lets the populator run without a parent selector, in which case only
    /// OverrideClass supplies the class.
    /// </summary>
    protected override bool IsParentRequired { get { return false; } }

    public CharacterClassGameData OverrideClass
    {
      get
      {
        return m_overrideClass;
      }
      set
      {
        // The list is rebuilt only on a real change, so assigning the same class again does not
        // rebuild it.
        if (m_overrideClass.IsNot(value))
        {
          m_overrideClass = value;
          Repopulate();
        }
      }
    }

    public List<CharacterSubClassGameData> BannedSubclasses
    {
      get { return m_bannedSubclasses; }
      set
      {
        // The incoming list is copied into the owned list rather than stored, so the caller can
        // clear and reuse its own list afterwards.
        if (!AreBanListsEquivalent(m_bannedSubclasses, value))
        {
          m_bannedSubclasses.Clear();
          m_bannedSubclasses.AddRange(value);
          m_banListModified = true;
          Repopulate();
          m_banListModified = false;
        }
      }
    }

    protected override void NotifySelectionChanged(CharacterClassGameData selection)
    {
      base.NotifySelectionChanged(selection);

      Repopulate();
    }

    void Repopulate()
    {
      var selection = m_overrideClass;
      // The override wins, and the parent selection is read only when no override class is set.
      if (ParentSelector != null && selection.IsNullOrEmpty())
        selection = ParentSelector.SelectedObject;

      m_lastSelection = selection;

      Populate();

      //case 21057: because we don't know if there are custom subclasses for the base classes, we instantiate the 'None' subclass by hand right now. This is hackish.
      if (m_includeNone && selection.IsNot(null) && selection.RequireSubclass == false)
      {
        var noneSubclass = this.ActivateClone<ISelectAnObjectMutable<CharacterSubClassGameData>>();
        noneSubclass.SelectedObject = GlobalReferencesGameData.Instance.NoneSubclass;
      }

      foreach (var subclass in CustomGameDataLookup.GetAllSubclasses())
      {
        if (subclass.ForClass.Is(selection) && IsSubclassConflicting(subclass) == false 
          &&subclass.HideInCharacterCreation == false)
        {
          var sel = this.ActivateClone<ISelectAnObjectMutable<CharacterSubClassGameData>>();
          sel.SelectedObject = subclass;
        }
      }
    }

    bool IsSubclassConflicting(CharacterSubClassGameData subclass)
    {
      return BannedSubclasses.Contains(subclass);
    }

    bool AreBanListsEquivalent(List<CharacterSubClassGameData> listA, List<CharacterSubClassGameData> listB)
    {
      // Lists count as equivalent when their counts match and listA has no element missing from
      // listB, so order is ignored: [A, B] equals [B, A].
      return listA.Count == listB.Count && listA.Except(listB).Count() < 1;
    }
  }
}
