/*
 * Keeps a pool of clones of a template row and fills them with the list that the selected bestiary
 * entry returns for the AbilitiesOnly and ImmunitiesOnly flags. On each selection change,
 * RefreshText fetches the list. Populate then activates one clone per item, creating clones as
 * needed, and deactivates the rest. InitClone writes the icon and label into each active clone.
 * Clone i always shows item i. Activation changes raise OnChildAdded and OnChildRemoved and update
 * an optional empty-list label.
 */
using System.Collections.Generic;
using Game.GameData;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UIJournalBestiaryAbilities : MonoBehaviour
    {
        [HideInInspector]
        [SerializeField]
        protected List<GameObject> m_clones = new List<GameObject>();

        public GameObject RootPopulatedObject;

        public bool AbilitiesOnly;
        public bool ImmunitiesOnly;

        [Tooltip("(Optional) An object to enable if there are no active children.")]
        [SerializeField]
        private TextMeshPro m_enableIfEmpty;

        public Onyx.OnyxEvent<UIJournalBestiaryAbilities, GameObject> OnChildAdded = new Onyx.OnyxEvent<UIJournalBestiaryAbilities, GameObject>();
        public Onyx.OnyxEvent<UIJournalBestiaryAbilities, GameObject> OnChildRemoved = new Onyx.OnyxEvent<UIJournalBestiaryAbilities, GameObject>();

        /// <summary>
        /// Counts pooled clones whose own active flag is set, ignoring parent state; the empty
        /// label is shown only when this is zero.
        /// </summary>
        public int ActiveChildCount
        {
            get
            {
                int count = 0;
                for (int i = 0; i < m_clones.Count; i++)
                {
                    if (m_clones[i].activeSelf)
                        count++;
                }

                return count;
            }
        }

        private void Awake()
        {
            // Hides the template so it never shows as a row. Clones copied from it start inactive
            // until ActivateClone turns them on.
            RootPopulatedObject.SetActive(false);
            UISingletonHudWindow<UIJournalManager>.Instance.OnBestiarySelectionChanged += RefreshText;
        }

        private void Start()
        {
            RefreshText(UISingletonHudWindow<UIJournalManager>.Instance.CyclopediaCurrentBestiary);
        }

        void OnDestroy()
        {
            //unregister events
            if (UISingletonHudWindow<UIJournalManager>.Instance)
            {
                UISingletonHudWindow<UIJournalManager>.Instance.OnBestiarySelectionChanged -= RefreshText;
            }

            ComponentUtils.NullOutObjectReferences(this);
        }

        /// <summary>
        /// Populate runs first so m_clones[i] exists for every item. Example: with five clones and
        /// three abilities, clones 0 to 2 become active and get abilities 0 to 2, and clones 3 and
        /// 4 are deactivated.
        /// </summary>
        public void RefreshText(BestiaryEntryGameData reference)
        {
            // No selection (a reference that is not a bestiary entry) lists nothing.
            List<ProgressionUnlockableGameData> abilities = (reference != null) ? reference.GetEntryAbilities(AbilitiesOnly, ImmunitiesOnly) : new List<ProgressionUnlockableGameData>();

            Populate(abilities.Count);

            for(int i = 0; i < abilities.Count; i++)
            {
                InitClone(m_clones[i], abilities[i]);
            }
        }

        /// <summary>
        /// One index runs across both loops. Slots below items are activated, then the remaining
        /// slots up to the pool size are deactivated, so the pool never shrinks.
        /// </summary>
        void Populate(int items)
        {
            int i = 0;
            for (; i < items; i++)
            {
                ActivateClone(i);
            }

            for (; i < m_clones.Count; i++)
            {
                DeactivateClone(i);
            }
        }

        #region cloning

        /// <summary>
        /// Parents the copy under parent, copies its layer, and appends the zero-padded index to
        /// the name, so index 7 adds 007. Pads m_clones with nulls up to index so Insert lands at
        /// exactly that slot.
        /// </summary>
        private GameObject AddClone(int index, GameObject prefab, GameObject parent)
        {
            GameObject newClone = Instantiate(prefab, parent.transform);
            newClone.layer = parent.layer;

            newClone.name = newClone.name + index.ToStringInvariant("D3");
            while (m_clones.Count < index)
            {
                m_clones.Add(null);
            }

            m_clones.Insert(index, newClone);

            return newClone;
        }

        /// <summary>
        /// Abilities take priority over phrases. The phrase branch clears AbilityData because a
        /// reused clone may still hold an earlier ability, and OnClick prefers AbilityData. Other
        /// data types, or a clone without the row component, are left unchanged.
        /// </summary>
        private void InitClone(GameObject clone, ProgressionUnlockableGameData data)
        {
            UIJournalBestiaryAbility ui = clone.GetComponent<UIJournalBestiaryAbility>();
            GenericAbilityGameData ability = data as GenericAbilityGameData;
            PhraseGameData phrase = data as PhraseGameData;
            if (ui != null)
            {
                if (ability != null)
                {
                    ui.AbilityData = ability;
                    SpriteKey spriteKey = ability.GetSpriteIcon();
                    spriteKey.CopyDataToSprite(ui.Sprite);
                    ui.Label.text = ability.GetDisplayName();
                }
                else if (phrase != null)
                {
                    ui.AbilityData = null;
                    ui.PhraseData = phrase;
                    SpriteKey spriteKey = phrase.GetSpriteIcon();
                    spriteKey.CopyDataToSprite(ui.Sprite);
                    ui.Label.text = phrase.GetDisplayName();
                }
            }
        }

        // Task to activate if not already active
        public virtual GameObject ActivateClone(int index)
        {
            // A missing or null slot gets a new clone, which counts as a change. An existing clone
            // counts only if it was inactive, so OnChildAdded fires once per switch to active.
            GameObject go;
            bool activeChanged;
            if (index < m_clones.Count && m_clones[index] != null)
            {
                go = m_clones[index];
                activeChanged = !go.activeSelf;
            }
            else
            {
                go = AddClone(index, RootPopulatedObject, this.gameObject);
                activeChanged = true;
            }

            if (go)
            {
                go.SetActive(true);
            }

            if (m_enableIfEmpty != null)
            {
                m_enableIfEmpty.text = GuiStringTable.GetText(343);
                m_enableIfEmpty.gameObject.SetActive(ActiveChildCount == 0);
            }

            if (activeChanged)
            {
                OnChildAdded.Trigger(this, go);
            }
            
            return go;
        }

        // Task to deactivate if not already inactive
        protected virtual GameObject DeactivateClone(int index)
        {
            // OnChildRemoved fires whenever a clone exists at the index, even if it was already
            // inactive. An empty slot returns null and fires nothing.
            if (index < m_clones.Count && m_clones[index] != null)
            {
                m_clones[index].SetActive(false);

                if (m_enableIfEmpty != null)
                {
                    m_enableIfEmpty.text = GuiStringTable.GetText(343);
                    m_enableIfEmpty.gameObject.SetActive(ActiveChildCount == 0);
                }

                OnChildRemoved.Trigger(this, m_clones[index]);
                return m_clones[index];
            }

            return null;
        }
        #endregion
    }
}
