/*
 * Keeps the spell submenu button's per-class counters in step with the selected character,
 * refreshing on every update and whenever the selection changes. Slots are filled in order from
 * the character's spellcasting classes, highest level first, and unused slots are hidden.
 * Counters, Backgrounds and Labels are indexed together, so Backgrounds and Labels need at least
 * as many entries as Counters.
 */
namespace Game.UI
{
    using Game;
    using Game.GameData;
    using Onyx;
    using TMPro;
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;

    public class UIAbilityBarButtonSubmenuSpells : UIAbilityBarSubmenuButton
    {
        public GameObject[] Counters;
        public UIWidget[] Backgrounds;
        public TextMeshPro[] Labels;

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);
            this.RefreshLabels();
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();
            this.RefreshLabels();
        }

        private void RefreshLabels()
        {
            // This is the next free slot, and after the loop it marks where hiding starts.
            int counterIndex = 0;
            if (this.ParentSelector.SelectedObject != null)
            {
                IEnumerator<CharacterClass> enumerator = this.ParentSelector.SelectedObject.GetClassesByLevelDescending().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        CharacterClassGameData characterClassGameDataObject = CustomGameDataLookup.GetCharacterClassGameDataObject(enumerator.Current);
                        // Classes with no game data, or that cannot cast spells, take no slot, so
                        // three classes of which one is not a spellcaster fill only slots 0 and 1.
                        if (DataObject.IsNullOrEmpty(characterClassGameDataObject))
                        {
                            continue;
                        }
                        if (!characterClassGameDataObject.IsSpellcaster)
                        {
                            continue;
                        }
                        this.Counters[counterIndex].SetActive(true);
                        this.Labels[counterIndex].color = ColorUtilities.Color(characterClassGameDataObject.LightColor);
                        // When m_targetIndex is zero or less, the label text keeps its previous
                        // value and only the colour and background change.
                        if (this.m_targetIndex > 0)
                        {
                            OnyxInt count;
                            // Classes with an accrued resource show that amount instead of the
                            // casts remaining at level m_targetIndex.
                            if (characterClassGameDataObject.HasAccruedResource)
                            {
                                count = this.ParentSelector.SelectedObject.GetAccruedResource(enumerator.Current);
                            }
                            else
                            {
                                count = this.ParentSelector.SelectedObject.GetSpellCastsRemaining(enumerator.Current, this.m_targetIndex);
                            }
                            this.Labels[counterIndex].text = count.ToStringLocal();
                        }
                        (this.Backgrounds[counterIndex] as UISprite).spriteName = "HUD_TabNugget_" + enumerator.Current.ToString();
                        counterIndex++;
                        // Stops once every slot is used, so classes beyond Counters.Length are not
                        // shown.
                        if (counterIndex >= this.Counters.Length)
                        {
                            break;
                        }
                    }
                }
                finally
                {
                    enumerator.Dispose();
                }
            }
            // Hides the leftover slots, which is all of them when nothing is selected.
            while (counterIndex < this.Counters.Length)
            {
                this.Counters[counterIndex].SetActive(false);
                counterIndex++;
            }
        }
    }
}
