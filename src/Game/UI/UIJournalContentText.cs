/*
 * A text label for journal content. On awake it falls back to a TextMeshPro on the same object if
 * none was assigned, and it offers rename hooks that do nothing here for subclasses to override.
 */
using Onyx;
using TMPro;

namespace Game.UI
{
    public class UIJournalContentText : OnyxBehavior
    {

        public TextMeshPro Label;

        public virtual bool CanBeRenamed { get { return false; } }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            if (Label == null)
            {
                Label = GetComponent<TextMeshPro>();
            }
        }

        public void SetText(string text)
        {
            Label.text = text;
        }

        public virtual void NotifyNameChanged(string newName)
        {
        }

        public void Clear()
        {
            Label.text = string.Empty;
        }
    }
}
