/*
 * Rebuilds a list of ability-category rows for the first character level when a class, subclass or
 * all-values change is signalled. For a multiclass character it picks a class according to the
 * current creation stage, looks up that class's progression table, and walks its ability point
 * unlocks. For each unlock at level 1, it activates an unlock-category populator clone loaded with
 * the unlock style, preceded by an auto-grant clone when m_includeAutoGrants is on. Every clone is
 * loaded with power level 1.
 */
using Onyx;
using UnityEngine;
using Game.GameData;

namespace Game.UI {
    [RequireComponent(typeof(UIPopulator))]
    public class UICharacterCreationFirstLevelAbilityCategoryPopulator : UICharacterCreationElement {
		/// <summary>
		/// Fetched from the required UIPopulator on the first relevant signal.
		/// </summary>
		private UIPopulator m_populator;
        [SerializeField]
        private bool m_includeAutoGrants = true;

        public override void SignalValueChanged(ValueType type) {
            base.SignalValueChanged(type);
            // Other value changes leave the existing rows untouched.
            if(type != ValueType.All && type != ValueType.Class && type != ValueType.Subclass) {
                return;
            }

            if (m_populator == null ) {
                m_populator = GetComponent<UIPopulator>();
            }

            // Clearing first means repeated signals never stack duplicate rows.
            m_populator.ClearClones();
            CharacterClassGameData charClass;

            // A multiclass character uses the first class on the class-1 abilities stage and the
            // second class on the class-2 stage, each only when that selection is present; every
            // other case, including every single-class character, falls back to
            // LastClassSelection.
            if (m_character.IsMulticlassCharacter) {
                if (m_characterCreationStage == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1 && !m_character.ClassSelections[0].IsNullOrEmpty()) {
                    charClass = m_character.ClassSelections[0];
                }
                else if ((m_characterCreationStage == UICharacterCreationController.ControllerType.Cre_AbilitiesClass2 && m_character.ClassSelections.Length > 1 && !m_character.ClassSelections[1].IsNullOrEmpty())) {
                    charClass = m_character.ClassSelections[1];
                }
                else {
                    charClass = m_character.LastClassSelection;
                }
            }
            else {
                charClass = m_character.LastClassSelection;
            }

            // With no class chosen, the list stays empty after the clear.
            if (charClass != null) {
                ClassProgressionTableGameData table = ProgressionTableManager.GetClassProgressionTable(charClass.Type);
                if (!table.IsNullOrEmpty()) {
                    for (int i = 0; i < table.AbilityPointUnlocks.Length; i++) {
                        ProgressionPointUnlock unlock = table.AbilityPointUnlocks[i];
                        if (unlock.Level == 1) {
                            // Example: a table with two level-1 unlocks and auto-grants on yields
                            // four clones in the order auto-grant, unlock, auto-grant, unlock.
                            if (m_includeAutoGrants) {
                                UICharacterCreationUnlockCategoryPopulator p1 = m_populator.ActivateClone<UICharacterCreationUnlockCategoryPopulator>();
                                p1.Load(table, unlock.Categories, ProgressionUnlockStyle.AutoGrant, 1);
                            }
                            

                            UICharacterCreationUnlockCategoryPopulator p2 = m_populator.ActivateClone<UICharacterCreationUnlockCategoryPopulator>();
                            p2.Load(table, unlock.Categories, ProgressionUnlockStyle.Unlock, 1);
                        }
                    }
                }
            }
        }
	}
}
