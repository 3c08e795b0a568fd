/*
 * Shows a tutorial as a stack of page widgets in a table. Load stores the tutorial. Reload clears
 * every existing page, sets the journal title, then loads one page per Display element, reusing
 * pages by index and cloning RootPage under Table for any extra.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UIJournalTutorial : MonoBehaviour
    {
        public UITable Table;
        public UIJournalTutorialPage RootPage;
        private TutorialGameData m_currentTutorial;

        List<UIJournalTutorialPage> m_children;

        public void Load(TutorialGameData content)
        {
            m_currentTutorial = content;
            Reload();
        }

        void Reload()
        {
            Clear();

            // A null tutorial leaves an empty title with all pages cleared.
            UISingletonHudWindow<UIJournalManager>.Instance.SetTitle(m_currentTutorial == null ? string.Empty : m_currentTutorial.GetTitle());

            if (m_currentTutorial == null)
            {
                return;
            }

            // Example: after a four-page tutorial, loading a two-page one fills pages 0 and 1 and
            // leaves pages 2 and 3 cleared but present.
            for (int i = 0; i < m_currentTutorial.Display.Length; i++)
            {
                UIJournalTutorialPage child = GetChild(i, true);
                child.Load(m_currentTutorial.Display[i], i, m_currentTutorial.Display.Length);
            }
        }

        void Clear()
        {
            if (m_children != null)
            {
                for (int i = 0; i < m_children.Count; i++)
                {
                    m_children[i].Clear();
                }
            }
        }

        /// <summary>
        /// Returns null only when index is past the pool and shouldAddChild is false.
        /// </summary>
        UIJournalTutorialPage GetChild(int index, bool shouldAddChild)
        {
            if (m_children == null)
            {
                m_children = new List<UIJournalTutorialPage>();
            }
            if (index < m_children.Count)
            {
                return m_children[index];
            }
            else if (shouldAddChild)
            {
                GameObject child = NGUITools.AddChild(Table.gameObject, RootPage.gameObject);
                UIJournalTutorialPage uiChild = child.GetComponent<UIJournalTutorialPage>();
                m_children.Add(uiChild);
                return uiChild;
            }

            return null;
        }
    }
}
