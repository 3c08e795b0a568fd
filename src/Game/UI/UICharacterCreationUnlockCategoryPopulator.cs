/*
 * Fills a UIPopulator with one clone per ability from a class progression table that passes
 * filters on category, unlock style, power level, passives, requirements met by the parent
 * character's core data, and the chosen Style. The table and category come from serialized forced
 * values or from Load, which callers such as the first-level category populator use and which then
 * calls ReloadCharacter. ReloadCharacter repopulates only when Load flagged a change or the
 * effective table differs from the previous one. The whole object deactivates itself when no clone
 * is active.
 */
using Onyx;
using UnityEngine;
using Game.GameData;

namespace Game.UI {
	[ClassTooltip(@"Populates for each available ability in a specified unlock category.")]
	[RequireComponent(typeof(UIPopulator))]
	public class UICharacterCreationUnlockCategoryPopulator : UIParentCharacterSelectorListener {
		[SerializeField]
		private ProgressionCategoryFlag m_forcedCategory;
		[SerializeField]
		private TMPro.TextMeshPro m_titleLabel;
		[SerializeField]
		private bool m_excludePassiveAbilities;
		[SerializeField]
		private UIPopulator m_populator;
		[SerializeField]
		private UICharacterCreationAbilitySelectionCounter m_selectionCounter;

		/// <summary>
		/// AlreadyHas keeps only abilities the character already has, Available keeps only those it
		/// neither has nor can unlock, and All adds no filter beyond the earlier ones.
		/// </summary>
		public enum Style {
			Available,
			AlreadyHas,
			Unavailable,
			All,
		}

		[SerializeField]
		private Style m_style = Style.AlreadyHas;
		[SerializeField]
		private ClassProgressionTableGameDataReference m_forcedTable = new ClassProgressionTableGameDataReference();
		private ClassProgressionTableGameData m_loadedTable;
		/// <summary>
		/// Set by Load; m_progressionTableChanged forces the next ReloadCharacter to repopulate
		/// even with the same table, so a new category, style or power level still applies.
		/// </summary>
		private ProgressionCategoryFlag m_loadedCategory;
		private int m_loadedPowerLevel;
		private ProgressionUnlockStyle m_loadedUnlockStyle = ProgressionUnlockStyle.Unlock;
		private bool m_progressionTableChanged = false;
		/// <summary>
		/// Starts empty, so the first ReloadCharacter always repopulates.
		/// </summary>
		private ClassProgressionTableGameData m_previousTable = ClassProgressionTableGameData.Empty;

		private ClassProgressionTableGameData ProgressionTable{
			// A forced table overrides a loaded one; Load refuses to run when a forced table is
			// set.
			get {
				if (!m_forcedTable.IsNullOrEmpty()) {
					return m_forcedTable.Data;
				}

				return m_loadedTable;
			}
		}

		private ProgressionCategoryFlag Category {
			get {
				// None means no forced category, so the loaded one is used.
				if (m_forcedCategory != ProgressionCategoryFlag.None) {
					return m_forcedCategory;
				}

				return m_loadedCategory;
			}
		}

		/// <summary>
		/// A powerLevel of 0 turns off the power level filter in RepopulateAbilities.
		/// </summary>
		public void Load(ClassProgressionTableGameData table, ProgressionCategoryFlag category, ProgressionUnlockStyle unlockStyle = ProgressionUnlockStyle.Unlock, int powerLevel = 0) {
			if(!m_forcedTable.IsNullOrEmpty()) {
				throw new System.InvalidOperationException("Can't set table when a Forced Table is provided.");
			}

			if (m_titleLabel) {
				m_titleLabel.text = table.GetCategoryName(category);

				if (unlockStyle == ProgressionUnlockStyle.AutoGrant) {
					// Auto-grant rows append a further formatted string table text to the category
					// name, setting them apart from the plain unlock row.
					m_titleLabel.text += GuiStringTable.Format(1731, GuiStringTable.GetText(2936));
				}
			}

			m_loadedTable = table;
			m_progressionTableChanged = true;
			m_loadedCategory = category;
			m_loadedUnlockStyle = unlockStyle;
			m_loadedPowerLevel = powerLevel;
			if(m_selectionCounter) {
				m_selectionCounter.AbilityCategory = category;
			}

			ReloadCharacter();
		}

		// must be called after characters is loaded.
		protected override void ReloadCharacter() {
			base.ReloadCharacter();

			// Example: right after Load the flag is true, so abilities repopulate; a later reload
			// with the same table and no new Load is skipped.
			if(m_progressionTableChanged || m_previousTable.IsNullOrEmpty() || !m_previousTable.Equals(ProgressionTable)) {
				RepopulateAbilities();
				m_previousTable = ProgressionTable;
			}
		}

		private void RepopulateAbilities() {
			if (m_populator == null) {
				UIDebug.LogOnScreenWarning("No UIPopulator attached to object in scene: " + name, UIDebug.Department.Programming);
				return;
			}

			m_populator.ClearClones();
			// Requirement checks below call GetCoreData, which throws when neither parent selector
			// has a selected object, so a character must be loaded first.
			foreach (UnlockableAbility ability in ProgressionTable.AbilityUnlocks) {
				#region Filtering
				if (ability.Category != Category) {
					continue;
				}

				if((ProgressionUnlockStyle)ability.UnlockStyle != m_loadedUnlockStyle) {
					continue;
				}

				// Example: with power level 1, an ability whose minimum power level is 2 is
				// dropped, while one needing 1 stays.
				if(m_loadedPowerLevel > 0 && ability.Prerequisites.PowerLevelRequirement.MinimumPowerLevel > m_loadedPowerLevel) {
					continue;
				}

                // Exclude Passive abilities if wanted
                if (m_excludePassiveAbilities){
                    // Only generic abilities can be recognised as passive; any other AddAbility
                    // type is never excluded here.
                    GenericAbilityGameData ga = ability.AddAbility as GenericAbilityGameData;
                    if(ga != null && ga.IsPassive) {
                        continue;
                    }
                }

                // requirement must be met
                if (!ability.RequirementsMet(GetCoreData()))
                {
                    continue;
                }
				#endregion

				bool alreadyHas = false;
				bool canUnlock = false;

				#region Filtering Logic and Object Creation
                if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
                {
                    // An ability reaching this point passed GetCoreData, so one selector holds a
                    // selected object; the instance selector is checked first, as in GetCoreData.
                    alreadyHas = (BaseProgressionTableGameData.CharacterHasAbility(ability.AddAbility, ParentInstanceSelector.SelectedObject));
                }
                else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
                {
                    alreadyHas = ParentCreationSelector.SelectedObject.CoreData.KnownUnlockables.Contains(ability.AddAbility);
                }

                if (m_style == Style.AlreadyHas) {
					if(!alreadyHas) {
						continue;
					}
				}
				else if(m_style == Style.Unavailable) {
					if(!canUnlock) {
						continue;
					}
				}
				else if(m_style == Style.Available) {
					if (alreadyHas || canUnlock) {
						continue;
					}
				}

				// A null result is skipped without assigning an ability.
				ISelectAnObjectMutable<UnlockableAbility> objectDisplayer = m_populator.ActivateClone<ISelectAnObjectMutable<UnlockableAbility>>();
				if(objectDisplayer != null) {
					objectDisplayer.SelectedObject = ability;
				}
				#endregion
			}

			// Hiding the object when no clone is active keeps empty categories, title included,
			// out of view.
			this.gameObject.SetActive(m_populator.ActiveChildCount != 0);

			// Cleared only at the end, so an early return above leaves the flag set for the next
			// reload.
			m_progressionTableChanged = false;
		}
        #region Helpers
        private CharacterStats.CoreData GetCoreData()
        {
            if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                // A live character's core data is copied, while a creation character's is returned
                // directly.
                return ParentInstanceSelector.SelectedObject.GetCopyOfCoreData();
            }
            else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                return ParentCreationSelector.SelectedObject.CoreData;
            }
            else
            {
                throw new System.NullReferenceException("No ISelectAnObject<CharacterStats> or ISelectAnObject<UICharacterCreationManager.Character> found above UICharacterCreationUnlockCategoryPopulator " + this.name);
            }
        }
        #endregion
    }
}
