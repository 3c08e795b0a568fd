/*
 * On each character reload, fills the attached label with ten personal record lines for the
 * PartyMemberStats of the character-sheet manager's selected object. The lines are separated by
 * blank lines, and the enclosing draggable panel, if any, is reset both before and after the text
 * changes.
 */
namespace Game.UI
{
    using Onyx;
    using System.Text;
    using TMPro;
    using UnityEngine;

    [RequireComponent(typeof(TextMeshPro))]
    [ClassTooltip("Populates the attached label with information on the selected " +
        "character's records and performance.")]
    public class UIPartyMemberRecordsGetter : UIParentCharacterSelectorListener
    {
        protected override void ReloadCharacter()
        {
            base.ReloadCharacter();
            var scrollPanel = this.GetComponentInParent<UIDraggablePanel>();
            var builder = new StringBuilder();
            // Runs on every reload, even when nothing is selected.
            RecordKeeper.Instance.FindCompanions();

            if (scrollPanel)
            {
                scrollPanel.ResetPosition();
            }

            // With no selection it returns early and the label keeps its previous text.
            if (UISingletonHudWindow<UICharacterSheetManager>.Instance.SelectedObject == null)
            {
                return;
            }

            // Indices 0 to 9 are cast to PersonalStat; a blank line separates stats but doesn't
            // follow the last one, and a single newline ends the text.
            const int statCount = 10;
            for (int i = 0; i < statCount; i++)
            {
                builder.Append(RecordAggregator.GetPersonalStatLine((RecordAggregator.PersonalStat)i,
                    UISingletonHudWindow<UICharacterSheetManager>.Instance.SelectedObject.GetComponent<PartyMemberStats>()));
                if (i != statCount - 1)
                {
                    builder.AppendLine();
                    builder.AppendLine();
                }
            }
            builder.AppendLine();
            GetComponent<TextMeshPro>().text = builder.ToString();

            // The second reset runs after the label's new text has been assigned.
            if (scrollPanel)
            {
                scrollPanel.ResetPosition();
            }
        }

    }
}
