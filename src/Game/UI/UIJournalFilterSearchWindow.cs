/*
 * A search popup for the journal. Show pre-fills and focuses the field. Either submitting in the
 * field or pressing the Search button hides the window and sends the current text to
 * OnSearchTextAccepted. Listeners are cleared after each use, so callers must subscribe again each
 * time they open it.
 */
using UnityEngine;
using Game.UI;
using TMPro;

namespace Game.UI
{
    public class UIJournalFilterSearchWindow : MonoBehaviour
    {
        public UIMultiSpriteImageButton ButtonSearch;
        public UIMultiSpriteImageButton ButtonClearCancel;
        public TMP_InputField InputField;

        public Onyx.OnyxEvent<string> OnSearchTextAccepted = new Onyx.OnyxEvent<string>();
        public Onyx.OnyxEvent OnSearchTextCleared = new Onyx.OnyxEvent();

        void Start()
        {
            ButtonSearch.onClick += OnSearchClicked;
            ButtonClearCancel.onClick += OnClearCancelClicked;
            InputField.onSubmit.AddListener(SearchText);
        }

        public void Show(string startingName)
        {
            InputField.text = startingName;
            gameObject.SetActive(true);
            InputField.ActivateInputField();
        }

        private void SearchText(string inputString)
        {
            InputField.text = inputString;
            gameObject.SetActive(false);
            OnSearchTextAccepted.Trigger(InputField.text);
            // Clearing right after Trigger makes each subscription fire at most once.
            OnSearchTextAccepted.Clear();
        }

        public void OnSearchClicked(GameObject sender)
        {
            gameObject.SetActive(false);
            OnSearchTextAccepted.Trigger(InputField.text);
            OnSearchTextAccepted.Clear();
        }

        public void OnClearCancelClicked(GameObject sender)
        {
            //Bypassing text changes, since the ClearCancel button doesn't make obvious sense anyway.
            gameObject.SetActive(false);
            // Cancel hides the window without firing and drops pending listeners, so a later
            // search does not reach them.
            OnSearchTextAccepted.Clear();
        }
    }
}
