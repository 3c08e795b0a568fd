/*
 * Each time the component is enabled, sets the attached TextMeshPro label to the display name of
 * the active character's first class selection. It can append that class's matching subclass name
 * and can prefix a tinted class sprite tag. When there is no first class, the label is cleared.
 */
using UnityEngine;


using System;
using Onyx;
using TMPro;

namespace Game.UI {
    [RequireComponent(typeof(TextMeshPro))]
    [ClassTooltip("Fills the attached Label with the name of the selected character's first class.")]
    public class UICharacterCreationFirstClassNameGetter : UICharacterCreationElement {
		/// <summary>
		/// Backing cache for m_label, filled with GetComponent on first access; RequireComponent
		/// ensures a TextMeshPro exists on this object.
		/// </summary>
		private TextMeshPro m_tmProlabel;
        private TextMeshPro m_label {
            get {
                if (m_tmProlabel == null) {
                    m_tmProlabel = GetComponent<TextMeshPro>();
                }

                return m_tmProlabel;
            }
        }
        
        protected override void OnyxEnable() {
            base.OnyxEnable();

            // Both checks are needed: an empty ClassSelections array would throw on index 0, and
            // an empty entry has no display name to show.
            if (m_character.ClassSelections.Length > 0 && !m_character.ClassSelections[0].IsNullOrEmpty()) {
                m_label.text = m_character.ClassSelections[0].GetDisplayName();

                // check for subclass to add to the label
                if (IncludeSubclass) {
                    for (int subClassCounter = 0; subClassCounter < m_character.SubclassSelections.Count; subClassCounter++) {
                        // Only the first subclass whose ForClass equals the first class is
                        // appended, formatted through a string table entry, and the loop stops at
                        // that match.
                        if(m_character.SubclassSelections[subClassCounter].ForClass.Equals(m_character.ClassSelections[0])) {
                            m_label.text += GuiStringTable.Format(1731, m_character.SubclassSelections[subClassCounter].GetDisplayName());
                            break;
                        }
                    }
                }

                if (IncludeIcon) {
                    // The icon is added after the subclass step, so the sprite tag sits in front
                    // of the whole class-and-subclass text.
                    m_label.text = TextTagging.CreateTintedSpriteTag(m_character.ClassSelections[0].GetSpriteIcon().SpriteName) + m_label.text;
                }
            }
            else {
                // Clearing keeps text from an earlier character or selection from staying visible
                // after a re-enable with no class.
                m_label.text = System.String.Empty;
            }
        }

        /// <summary>
        /// Inspector switches read only in OnyxEnable, so a change takes effect on the next enable.
        /// </summary>
        public bool IncludeIcon = false;
        public bool IncludeSubclass = false;
    }
}
