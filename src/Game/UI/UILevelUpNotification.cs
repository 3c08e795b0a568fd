/*
 * Fills the level-up notification labels for the active character each time any creation value
 * changes. It writes the name and level, a fixed skills line, and a power level line shown only
 * when power level rises at the current level. The abilities line depends on multiclassing and on
 * that rise. A proficiency line is shown every fourth character level unless the fighter subclass
 * is Devoted. Each label is optional and skipped when unassigned.
 */
using Onyx;
using TMPro;
using UnityEngine;
using Game.GameData;

namespace Game.UI {
    public class UILevelUpNotification : UICharacterCreationElement {
        [SerializeField]
        private TextMeshPro m_characterLevelUpLabel;
        [SerializeField]
        private TextMeshPro m_skillsLabel;
        [SerializeField]
        private TextMeshPro m_powerLevelLabel;
        [SerializeField]
        private TextMeshPro m_abilitiesLabel;
        [SerializeField]
        private TextMeshPro m_proficiencyLabel;

        /// <summary>
        /// Ignores which value changed and skips the base call; every signal rebuilds all labels.
        /// </summary>
        public override void SignalValueChanged(ValueType type) {
            UpdateLabels();
        }

        public void UpdateLabels() {
            // nothing to do if the character isn't loaded yet
            if (m_character == null) {
                return;
            }

            // Name and Level
            if (m_characterLevelUpLabel != null) {
                // Name and character level are the two format arguments.
                m_characterLevelUpLabel.text = GuiStringTable.Format(4281, new object[]
                {
                IDisplayNameUtilities.GetName(m_character),
                IHasCharacterClassesUtility.GetCharacterLevel(m_character)
                });

            }

            // Skills
            if (m_skillsLabel != null) {
                m_skillsLabel.text = " • " + GuiStringTable.GetText(4285);
            }

            // Power Level
            bool powerLevelIncreased = IHasCharacterClassesUtility.DoesPowerLevelIncreasesAtCurrentLevel(m_character);
            if (m_powerLevelLabel != null) {
                if (powerLevelIncreased) {
                    m_powerLevelLabel.gameObject.SetActive(true);
                    m_powerLevelLabel.text = " • " + GuiStringTable.GetText(3979);
                }
                else {
                    m_powerLevelLabel.gameObject.SetActive(false);
                }

            }

            // Abilities
            if (m_abilitiesLabel != null) {
                string primaryClassName = string.Empty;
                string secondaryClassName = string.Empty;
                Game.GameData.CharacterClass primaryClass = Game.GameData.CharacterClass.None;
                Game.GameData.CharacterClass secondaryClass = Game.GameData.CharacterClass.None;
                // Both classes start as None and are filled by the out parameters; the secondary
                // name is only looked up for multiclass characters.
                IHasCharacterClassesUtility.GetPrimarySecondaryClasses(m_character, out primaryClass, out secondaryClass);
                primaryClassName = Game.CustomGameDataLookup.GetCharacterClassGameDataObject(primaryClass).GetDisplayName();
                // Four texts: multiclass with or without a power level rise, each naming both
                // classes, and single class with or without it, naming only the primary class.
                if (m_character.IsMulticlassCharacter) {
                    secondaryClassName = Game.CustomGameDataLookup.GetCharacterClassGameDataObject(secondaryClass).GetDisplayName();

                    if (powerLevelIncreased) {
                        m_abilitiesLabel.text = " • " + GuiStringTable.Format(4284, new object[]
                        {
                        primaryClassName,
                        secondaryClassName
                        });
                    }
                    else {
                        m_abilitiesLabel.text = " • " + GuiStringTable.Format(4283, new object[]
                        {
                        primaryClassName,
                        secondaryClassName
                        });
                    }
                }
                else {
                    if (powerLevelIncreased) {
                        m_abilitiesLabel.text = " • " + GuiStringTable.Format(4514, new object[]
                        {
                        primaryClassName
                        });
                    }
                    else {
                        m_abilitiesLabel.text = " • " + GuiStringTable.Format(4282, new object[]
                        {
                        primaryClassName
                        });
                    }
                }

            }

            // Proficiency
            bool isDevoted = false;
            // Reads the fighter subclass entry; any other subclass leaves isDevoted false.
            var Subclass = IHasCharacterClassesUtility.GetSubClass(m_character, Game.GameData.CharacterClass.Fighter);
            if ( Subclass.Subclass == Game.GameData.CharacterSubClassEnum.Fighter_Devoted)
            {
                isDevoted = true;
            }
            // Example: at level 8, 8 % 4 is 0, so the line shows unless Devoted; at level 6 it is
            // hidden.
            bool profIncreased = (IHasCharacterClassesUtility.GetCharacterLevel(m_character) % 4 == 0) && !isDevoted;
            if (m_proficiencyLabel != null) {
                if (profIncreased) {
                    m_proficiencyLabel.gameObject.SetActive(true);
                    // The string table text is formatted with the value 1 in the current culture.
                    m_proficiencyLabel.text = string.Format(TextUtils.CurrentCulture, " • " + GuiStringTable.GetText(4286), 1);
                }
                else {
                    m_proficiencyLabel.gameObject.SetActive(false);
                }
            }
        }
    }
}
