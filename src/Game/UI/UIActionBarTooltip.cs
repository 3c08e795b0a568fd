/*
 * Singleton tooltip for action-bar elements: whichever instance woke last becomes Instance.
 * GlobalShow sets that instance's label text and shows it at the given widget, and does nothing
 * when no instance exists.
 */
using UnityEngine;

using TMPro;

namespace Game.UI
{
    public class UIActionBarTooltip : UIBaseTooltip
    {
        public static UIActionBarTooltip Instance { get; private set; }

        public TextMeshPro Label;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            Instance = this;
        }

        protected override void OnyxDestroy()
        {
            // Clearing only when this is still the registered instance keeps a newer tooltip's
            // registration alive.
            if (Instance == this)
            {
                Instance = null;
            }

            base.OnyxDestroy();
        }

        protected void SetText(string text)
        {
            Label.text = text;
        }

        public static void GlobalShow(UIWidget button, string text)
        {
            if (Instance != null)
            {
                Instance.SetText(text);
                Instance.Show(button);
            }
        }
    }
}
