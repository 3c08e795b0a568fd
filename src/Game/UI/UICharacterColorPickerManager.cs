using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Manages the Character Color picker window.
    /// </summary>
    public class UICharacterColorPickerManager : UISingletonHudWindow<UICharacterColorPickerManager>
    {
        /// <summary>
        /// The stored Major Color value, corresponds to this window's "Major" color picker.
        /// </summary>
        private Color m_majorColorSelection;

        /// <summary>
        /// The stored Minor Color value, corresponds to this window's "Minor" color picker.
        /// </summary>
        private Color m_minorColorSelection;

        /// <summary>
        /// Stores the value of the major color upon 'ShowWindow', so that it can be reset on cancel.
        /// </summary>
        private Color m_initialMajorColor;

        /// <summary>
        /// Stores the value of the minor color upon 'ShowWindow', so that it can be reset on cancel.
        /// </summary>
        private Color m_initialMinorColor;

        /// <summary>
        /// List of major colors. Used to select the 'MajorColor'.
        /// </summary>
        [SerializeField]
        private UIColorListPopulator m_majorColors;

        /// <summary>
        /// List of minor colors. Used to select the 'MinorColor'.
        /// </summary>
        [SerializeField]
        private UIColorListPopulator m_minorColors;

        /// <summary>
        /// Button which signifies acceptance of the selection.
        /// </summary>
        [SerializeField]
        private GameObject m_acceptButton;

        /// <summary>
        /// Fired when a color (major or minor) gets selected.
        /// </summary>
        public readonly OnyxEvent<CharacterColorType, Color> OnColorChanged = new OnyxEvent<CharacterColorType, Color>();

        #region Public data
        public Color MajorColor
        {
            get { return m_majorColorSelection; }

            // OnColorChanged fires only on a real change, so assigning the same colour again
            // raises no event.
            private set
            {
                if (m_majorColorSelection != value)
                {
                    m_majorColorSelection = value;
                    OnColorChanged.Trigger(CharacterColorType.Major, m_majorColorSelection);
                }
            }
        }

        public Color MinorColor
        {
            get { return m_minorColorSelection; }

            private set
            {
                if (m_minorColorSelection != value)
                {
                    m_minorColorSelection = value;
                    OnColorChanged.Trigger(CharacterColorType.Minor, m_minorColorSelection);
                }
            }
        }

        /// <summary>
        /// The result of the color selection window, only Affirmative if Accept was selected.
        /// </summary>
        public UIMessageBox.Result Result { get; private set; }
        #endregion
        #region OnyxBehavior API
        /// <summary>
        /// The picker lists and the accept button are hooked up once here. From then on, list picks
        /// flow into MajorColor and MinorColor.
        /// </summary>
        protected override void OnyxStart()
        {
            base.OnyxStart();
            m_majorColors.OnColorChanged.Subscribe(OnMajorColorChanged);
            m_minorColors.OnColorChanged.Subscribe(OnMinorColorChanged);

            UIEventListener.Get(m_acceptButton).onClick += OnAcceptButtonClicked;
        }
        #endregion
        #region Base UISingletonHudWindow
        protected override void Show()
        {
            base.Show();
            // Every show starts as Cancel. Only the accept button sets Affirmative, so any other
            // way of closing reverts the colours.
            Result = UIMessageBox.Result.Cancel;
        }
        protected override bool Hide(bool forced)
        {
            // The revert runs on every hide. After an accept, Result is Affirmative, so the chosen
            // colours are kept.
            TryCancel();
            return base.Hide(forced);
        }
        #endregion

        /// <summary>
        /// Loads the color lists from the color manager.
        /// </summary>
        private void LoadColorLists(Game.GameData.Subrace subrace)
        {
            // Store initial values so we can reset to it on cancel.
            m_initialMajorColor = MajorColor;
            // The snapshot is taken after the character's colours are assigned, so cancel returns
            // to that character's colours.
            m_initialMinorColor = MinorColor;

            // Each list is loaded for the character's subrace before its selection is set to the
            // current colour.
            m_majorColors.Set(ColorListManager.GetColorList(CharacterColorType.Major, subrace));
            m_majorColors.SelectedColor = MajorColor;

            m_minorColors.Set(ColorListManager.GetColorList(CharacterColorType.Minor, subrace));
            m_minorColors.SelectedColor = MinorColor;
        }

        private void OnMajorColorChanged(Color color)
        {
            MajorColor = color;
        }

        private void OnMinorColorChanged(Color color)
        {
            MinorColor = color;
        }

        #region UIEventListener callbacks
        private void OnAcceptButtonClicked(GameObject sender)
        {
            Result = UIMessageBox.Result.Affirmative;
            HideWindow(false);
        }
        #endregion
        #region Public API
        /// <summary>
        /// Show the window for editing an instance character, such as an NPC.
        /// </summary>
        public void ShowWindow(CharacterStats character)
        {
            // Reverts any unaccepted edits left from a previous open before the new character's
            // colours replace them.
            TryCancel();
            ShowWindow();
            // Without an NPCAppearance the colours keep their current values, and those values
            // become the cancel snapshot.
            var appearance = ComponentUtils.GetComponent<NPCAppearance>(character);

            if (appearance != null)
            {
                MajorColor = appearance.primaryColor;
                MinorColor = appearance.secondaryColor;
            }

            LoadColorLists(character.CharacterSubrace);
        }

        /// <summary>
        /// Show the window for editing a character creation character object.
        /// </summary>
        public void ShowWindow(CharacterCreationCharacter character)
        {
            TryCancel();
            ShowWindow();
            MajorColor = character.MajorColor;
            MinorColor = character.MinorColor;
            LoadColorLists(character.Subrace);
        }
        #endregion

        /// <summary>
        /// Reverts your color selection if the window is closed without accepting a selection.
        /// </summary>
        private void TryCancel()
        {
            // Result is reset to Cancel only in Show. After an accept, calls made before the next
            // show keep the accepted colours.
            if (Result != UIMessageBox.Result.Affirmative)
            {
                MajorColor = m_initialMajorColor;
                MinorColor = m_initialMinorColor;
            }
        }
    }
}
