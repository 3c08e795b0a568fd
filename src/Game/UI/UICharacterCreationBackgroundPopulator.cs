/*
 * Fills a list with one toggle for each background offered by the active character's culture, and
 * gives each toggle its background data. On enable, the populator asks for as many clones as there
 * are backgrounds, reads the setter component off the clones and assigns backgrounds by index.
 * Each setter renames its game object, refreshes its label and copies the background's icon into
 * its sprite. Set writes the background onto the character, signals a Background change and shows
 * the background in the description window.
 */
using System.Collections.Generic;
using System.Linq;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationBackgroundPopulator : UIPopulator
    {
        /// <summary>
        /// One list is reused on every read of m_bgSetters, so each read clears and refills the
        /// list the previous read returned.
        /// </summary>
        private readonly List<UICharacterCreationBackgroundSetter> s_bgSetters =
            new List<UICharacterCreationBackgroundSetter>();

        private static System.Func<GameObject, UICharacterCreationBackgroundSetter> s_extractBGSetter =
            (obj) => obj.GetComponent<UICharacterCreationBackgroundSetter>();

        private List<UICharacterCreationBackgroundSetter> m_bgSetters
        {
            get
            {
                s_bgSetters.Clear();
                // A clone without the setter component adds a null entry here.
                s_bgSetters.AddRange(m_clones.Select(s_extractBGSetter));
                return s_bgSetters;
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            var culture = UICharacterCreationManager.Instance.ActiveCharacter.Culture;
            var backgrounds = culture.CharacterCreationBackgrounds;
            Populate(backgrounds.Count);

            var setters = m_bgSetters;
            // The i-th clone gets the i-th background, so clone order must follow the culture's
            // background order.
            for (int i = 0; i < backgrounds.Count; i++)
                setters[i].Background = backgrounds[i];
        }
    }

    public class UICharacterCreationBackgroundSetter : UICharacterCreationToggleSetter
    {
        [SerializeField]
        private DatabaseStringLabel m_label;

        [SerializeField]
        private UISprite m_icon;

        private BackgroundGameData m_background;

        public BackgroundGameData Background
        {
            get { return m_background; }
            set
            {
                m_background = value;

                name = m_background.GetDisplayName();

                if (m_label)
                {
                    m_label.DatabaseString.StringID = m_background.DisplayName;
                    m_label.RefreshText();
                }

                if (m_icon)
                    m_background.GetSpriteIcon().CopyDataToSprite(m_icon);
            }
        }

        protected override bool GetIsSelected()
        {
            // A setter with no background never reports selected, even when the character's
            // background is also null.
            return m_background != null && m_character.Background == m_background;
        }

        public override void Set()
        {
            m_character.Background = m_background;
            Owner.SignalValueChanged(UICharacterCreationElement.ValueType.Background);
            Owner.DescriptionWindow.Set(m_background);
        }
    }
}
