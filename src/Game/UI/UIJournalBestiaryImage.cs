/*
 * Shows the picture of the journal's selected bestiary entry. Start subscribes to selection
 * changes and shows the current selection at once, and OnDestroy unsubscribes only if the journal
 * instance still exists.
 */
using UnityEngine;

namespace Game.UI
{
    [RequireComponent(typeof(UITexture))]
    public class UIJournalBestiaryImage : MonoBehaviour
    {
        private UIDynamicLoadTexture m_Texture;

        private void Start()
        {
            UISingletonHudWindow<UIJournalManager>.Instance.OnBestiarySelectionChanged += RefreshImage;
            RefreshImage(UISingletonHudWindow<UIJournalManager>.Instance.CyclopediaCurrentBestiary);
        }

        void OnDestroy()
        {
            if (UISingletonHudWindow<UIJournalManager>.Instance)
            {
                UISingletonHudWindow<UIJournalManager>.Instance.OnBestiarySelectionChanged -= RefreshImage;
            }
            ComponentUtils.NullOutObjectReferences(this);
        }

        /// <summary>
        /// The texture loader component is added on first use and reused afterwards; a null entry
        /// sets a null path.
        /// </summary>
        public void RefreshImage(Game.GameData.BestiaryEntryGameData entry)
        {
            if (m_Texture == null)
            {
                m_Texture = ResourceManager.AddComponent<UIDynamicLoadTexture>(this.gameObject);
            }
            m_Texture.Path = (entry != null) ? entry.PicturePath : null;
        }
    }
}
