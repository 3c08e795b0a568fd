/*
 * Shows, for the character chosen in the parent selector, a list of green "+N" restore lines, and
 * a fallback text when no line applies. On a selection change it moves its spell-cast and
 * power-pool event subscriptions from the previous character to the new one, then rebuilds, and
 * either event also triggers a full rebuild. RebuildText collects lines from three sources:
 * accrued-resource traits with a positive restore count, one "+1" line per class that has spent
 * any spell casts, and a refund of about half the power pool for non-spellcaster classes with used
 * points. Every line goes through AppendChargeLine, which raises the flag that picks the built
 * text over the fallback.
 */
namespace Game.UI
{
    using Game.GameData;
    using Onyx;
    using System.Text;
    using TMPro;
    using UnityEngine;

    [RequireComponent(typeof(TextMeshPro))]
    public class UIEmpowerCharacterChargesBreakdown : UIParentSelectorListener<CharacterStats>
    {
        private TextMeshPro m_label;
        /// <summary>
        /// Character whose events are currently subscribed; UnsubscribeEvents detaches from it
        /// before a new selection is taken and on destroy.
        /// </summary>
        private CharacterStats m_lastSelection;

        /// <summary>
        /// Cleared at the start of each rebuild and set by AppendChargeLine, so it is true only
        /// when the current rebuild added at least one line.
        /// </summary>
        private bool hasEffect;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            this.m_label = GetComponent<TextMeshPro>();
        }

        protected override void OnyxDestroy()
        {
            base.OnyxDestroy();
            // Detaches the handlers from the last character so its events no longer call into this
            // destroyed component.
            this.UnsubscribeEvents();
        }

        private void UnsubscribeEvents()
        {
            if (this.m_lastSelection != null)
            {
                var lastSelection = this.m_lastSelection;
                var spellCastsEvent = lastSelection.OnSpellcastsChanged;
                // The method groups are cast to delegates matching each event's signature so the
                // handlers subscribed earlier can be removed.
                var spellcastsDelegate = (System.Action<CharacterClass, int>)this.OnSpellcastsChanged;
                spellCastsEvent.UnsubscribeSafe(spellcastsDelegate);

                var powerPoolEvent = lastSelection.OnPowerPoolChanged;
                var powerPoolDelegate = (System.Action<CharacterClass>)this.OnPowerPoolChanged;
                powerPoolEvent.UnsubscribeSafe(powerPoolDelegate);
            }
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);
            // Removing the old subscriptions first means reselecting the same character still
            // leaves only one handler per event.
            this.UnsubscribeEvents();

            if (selection != null)
            {
                var spellCastsEvent = selection.OnSpellcastsChanged;
                spellCastsEvent.Subscribe(this.OnSpellcastsChanged);

                var powerPoolEvent = selection.OnPowerPoolChanged;
                powerPoolEvent.Subscribe(this.OnPowerPoolChanged);
            }

            // RebuildText reads the selector's SelectedObject rather than this parameter;
            // m_lastSelection is stored afterwards so the next change unsubscribes from this
            // character.
            this.RebuildText();
            this.m_lastSelection = selection;
        }

        /// <summary>
        /// Both handlers ignore their arguments and rebuild the whole text.
        /// </summary>
        private void OnSpellcastsChanged(CharacterClass cclass, int spellLevel)
        {
            this.RebuildText();
        }

        private void OnPowerPoolChanged(CharacterClass cclass)
        {
            this.RebuildText();
        }

        private void RebuildText()
        {
            this.hasEffect = false;

            CharacterStats selection = this.ParentSelector.SelectedObject;
            if (selection == null)
            {
                // With nothing selected the label is emptied and the fallback text is not shown.
                this.m_label.text = string.Empty;
                return;
            }

            var builder = new StringBuilder();

            // Each trait with a positive restore count adds a line named by its class's accrued
            // resource name.
            foreach (AccruedResourceTrait trait in
                     selection.AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
            {
                OnyxInt restore = trait.GetSelfEmpowerRestoreCount();

                if (restore > 0)
                {
                    var cclass = trait.GetResourceClass();
                    var cGameData =
                        CustomGameDataLookup.GetCharacterClassGameDataObject(cclass);
                    var traitName = cGameData.GetAccruedResourceName();
                    AppendChargeLine(builder, traitName, restore);
                }
            }

            const int classCount = 12;
            // Walks class enum values as integers from None up to 11, skipping classes the
            // character doesn't have.
            for (CharacterClass cclass = CharacterClass.None; (int)cclass < classCount; cclass++)
            {
                if (!selection.HasClass(cclass))
                {
                    continue;
                }

                var cGameData = CustomGameDataLookup.GetCharacterClassGameDataObject(cclass);

                // For classes other than Cipher and Chanter, levels 1 through MaxSpellLevel are
                // checked, and the break stops at the first level with consumed casts, so each
                // class adds at most one "+1" line.
                if (cclass != CharacterClass.Cipher && cclass != CharacterClass.Chanter)
                {
                    var lastLevel = GlobalGameSettingsGameData.Instance.MaxSpellLevel;
                    for (int i = 1; i <= lastLevel; i++)
                    {
                        OnyxInt consumed = (OnyxInt)selection.GetSpellCastsConsumed(cclass, i);
                        if (consumed > 0)
                        {
                            var className = cGameData.GetName();
                            string spellRestoreLabel =
                                GuiStringTable.Format(4569, className);
                            AppendChargeLine(builder, spellRestoreLabel, (OnyxInt)1);
                            break;
                        }
                    }
                }

                // Non-spellcaster classes with used power points get a refund of (max + 1) / 2;
                // with whole-number division a pool of 5 gives 3 and a pool of 4 gives 2.
                if (cGameData.IsSpellcaster == false)
                {
                    OnyxInt count = (OnyxInt)selection.GetPowerPointsUsed(cclass);
                    if (count > 0)
                    {
                        OnyxInt points = (OnyxInt)selection.GetMaxPowerPoolPoints(cclass);
                        OnyxInt refund = (points + 1) / 2;
                        var cgname = cGameData.GetPowerPoolName();
                        AppendChargeLine(builder, cgname, refund);
                    }
                }
            }

            // String table entry 4574 is shown only when no line was appended.
            this.m_label.text = this.hasEffect
                ? builder.ToString()
                : GuiStringTable.GetText(4574);
        }

        /// <summary>
        /// Marks the rebuild as having content and appends a formatted line holding the name and
        /// the restore count wrapped in a green colour tag.
        /// </summary>
        private void AppendChargeLine(StringBuilder builder, string name, OnyxInt restore)
        {
            this.hasEffect = true;
            string tag = TextTagging.CreateColorTag(Color.green);
            builder.AppendGuiFormatLine(2586, name, $"{tag}+{restore}</color>");
        }
    }
}
