using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Onyx;

namespace Game.UI
{
    /// <summary>
    /// Populates the appearance variety setters for one kind of appearance
    /// (hair, facial hair, etc).
    /// </summary>
    public class UICharacterCreationAppearancePopulator : UIPopulator
    {
        /// <summary>
        /// The type of variety to change.
        /// </summary>
        public UICharacterCreationAppearanceSetter.AppearanceType AppearanceType;

        /// <summary>
        /// A list of all of the appropriate appearance paths in the meta resources.
        /// </summary>
        private List<string> m_appearanceList = new List<string>();

        /// <summary>
        /// The character currently being created.
        /// </summary>
        private CharacterCreationCharacter m_character {
            // Read from the manager on every access, so it always follows whichever character is
            // currently active.
            get { return UICharacterCreationManager.Instance.ActiveCharacter; }
        }

        /// <summary>
        /// The list of absolute body parts to adjust.
        /// </summary>
        private List<UICharacterCreationAbsoluteAppearanceSetter> m_varietySetters
        {
            get
            {
                // The list is static and shared by every populator, so each access overwrites what
                // earlier callers got back; copy it if you need to keep it.
                s_varietySetters.Clear();
                s_varietySetters.AddRange(m_clones.Select(s_extractVarietySetter));
                return s_varietySetters;
            }
        }

        /// <summary>
        /// Populate on enable.
        /// </summary>
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            // Populate with zero before the list is rebuilt, so the later Populate starts from an
            // empty set of clones.
            Populate(0);
            m_appearanceList = UICharacterCreationManager.GetModelVariations(m_character, AppearanceType);
            // Only hair and facial hair get an empty path at index 0 as a "none" choice. That
            // shifts every real variation up by one and adds one to the count.
            if (AppearanceType == UICharacterCreationAppearanceSetter.AppearanceType.FacialHair || AppearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Hair)
                m_appearanceList.Insert(0, string.Empty); // null hair and facial hair allowed
            Populate(m_appearanceList.Count);
        }

        /// <summary>
        /// Populate an index with a profile.
        /// </summary>
        /// <param name="index">The index to populate.</param>
        public override GameObject ActivateClone(int index)
        {
            var obj = base.ActivateClone(index);
            var setter = obj.GetComponent<UICharacterCreationAbsoluteAppearanceSetter>();
            if (setter != null)
            {
                setter.Type = AppearanceType;
                // The index must stay below the list count, which holds because Populate is given
                // that count.
                setter.AppearancePath = m_appearanceList[index];
                // Signal as a body part change so the setter refreshes for its new path.
                setter.SignalValueChanged(UICharacterCreationElement.ValueType.BodyPart);
            }
            return obj;
        }

        /// <summary>
        /// Shared function.
        /// </summary>
        private static Func<GameObject, UICharacterCreationAbsoluteAppearanceSetter> s_extractVarietySetter = (obj) => obj.GetComponent<UICharacterCreationAbsoluteAppearanceSetter>();

        /// <summary>
        /// The shared collection.
        /// </summary>
        private static List<UICharacterCreationAbsoluteAppearanceSetter> s_varietySetters = new List<UICharacterCreationAbsoluteAppearanceSetter>();
    }
}
