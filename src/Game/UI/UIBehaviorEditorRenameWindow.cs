using Game.GameData;
using Game.UI;
using Onyx;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace Game.UI
{
    /// <summary>
    /// A window used to allow users to rename behaviors in the behavior editor
    /// </summary>
    public class UIBehaviorEditorRenameWindow : MonoBehaviour
    {
        /// <summary>
        /// A button to accept the changes and save the window state
        /// </summary>
        public UIMultiSpriteImageButton ButtonAccept;
        /// <summary>
        /// A button to cancel the changes in the window
        /// </summary>
        public UIMultiSpriteImageButton ButtonCancel;
        /// <summary>
        /// An input field to enter the new name
        /// </summary>
        public TMP_InputField InputField;

        /// <summary>
        /// Use this for initialization.
        /// </summary>
        void Start()
        {
            ButtonAccept.onClick += OnAcceptClicked;
            ButtonCancel.onClick += OnCancelClicked;
            // Submitting from the field, such as with Enter, takes the same path as Accept.
            InputField.onSubmit.AddListener(AcceptName);
        }

        /// <summary>
        /// The OnRenameAccepted event.
        /// </summary>
        public OnyxEvent<string> OnRenameAccepted = new OnyxEvent<string>();

        /// <summary>
        /// Starts the Rename Popup
        /// </summary>
        public void Show(string startingName)
        {
            InputField.text = startingName;
            gameObject.SetActive(true);
            // The field is focused so the name can be typed straight away.
            InputField.ActivateInputField();
        }

        /// <summary>
        /// Hides the Rename Popup
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
            // Handlers are cleared on every hide, so each Show must be paired with a new
            // subscription.
            OnRenameAccepted.Clear();
        }

        /// <summary>
        /// Accept the name of the object.
        /// </summary>
        /// <param name="inputString">The input string.</param>
        private void AcceptName(string inputString)
        {
            InputField.text = inputString;
            gameObject.SetActive(false);
            // The event fires after the window is hidden, then the handlers are cleared so each
            // one-shot subscription is used only once.
            OnRenameAccepted.Trigger(InputField.text);
            OnRenameAccepted.Clear();
        }

        /// <summary>
        /// Called when [accept clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void OnAcceptClicked(GameObject sender)
        {
            // Triggers before Hide, because Hide clears the handlers.
            OnRenameAccepted.Trigger(InputField.text);
            Hide();
        }

        /// <summary>
        /// Called when [cancel clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        public void OnCancelClicked(GameObject sender)
        {
            Hide();
        }
    }
}
