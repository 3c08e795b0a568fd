/*
 * Builds the tutorial section of the journal tree. When expanded, the page node reads every
 * tutorial, groups them by category in a fixed order with None last, and adds one category node
 * for each category that has tutorials. When a category node is expanded, it sorts its tutorials
 * by title and adds them as leaves. Tutorials whose category is outside the seven listed never
 * appear.
 */
using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
    /// <summary>
    /// Tree list content that groups all tutorials into one child entry per tutorial category.
    /// </summary>
    public class JournalTreeListTutorialsPage : ITreeListContentWithChildren
    {
        // make dictionary of tutorials
        static Dictionary<TutorialCategoryEnum, List<TutorialGameData>> s_categorizedTutorials = new Dictionary<TutorialCategoryEnum, List<TutorialGameData>>();

        public JournalTreeListTutorialsPage() { }

        public string GetTreeListDisplayName()
        {
            return string.Empty;
        }

        /// <summary>
        /// Replaces the static dictionary on every load because TryAdd only appends, so repeated
        /// expansions would otherwise add duplicates; the dictionary is shared by all instances.
        /// </summary>
        public void LoadTreeListChildren(UITreeListItem intoItem)
        {
            // clear out our tutorial dictionary
            s_categorizedTutorials = new Dictionary<TutorialCategoryEnum, List<TutorialGameData>>();

            // Sort all tutorials by category
            List<TutorialGameData> intermediateStore = new List<TutorialGameData>();
            ResourceManager.GetGameDataObjects(intermediateStore);

            // arrange them logically
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.Basic);
            // The call order fixes the order of category nodes: Basic always comes first and None
            // always comes last.
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.Combat);
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.GameSystems);
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.ShipManagement);
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.ShipCombat);
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.UI);
            TryAdd(intoItem, intermediateStore, TutorialCategoryEnum.None);
        }


        // Try add a tutorial to the tree and the tutorial dictionary
        private void TryAdd(UITreeListItem intoItem, List<TutorialGameData> allTutorials, TutorialCategoryEnum category)
        {
            // Example: if two of ten tutorials are Combat, matchingTutorials holds those two, they
            // are copied into the Combat dictionary entry, and one Combat node is added whose
            // Tutorials is that same two-item list.
            List<TutorialGameData> matchingTutorials = new List<TutorialGameData>();
            for (int i = 0; i < allTutorials.Count; i++)
            {
                if (allTutorials[i].Category == category)
                {
                    matchingTutorials.Add(allTutorials[i]);
                }
            }

            // Creates the key even for empty categories, so after a load every listed category has
            // one.
            if (!s_categorizedTutorials.ContainsKey(category))
            {
                s_categorizedTutorials.Add(category, new List<TutorialGameData>());
            }

            for (int i = 0; i < matchingTutorials.Count; i++)
            {
                s_categorizedTutorials[category].Add(matchingTutorials[i]);
            }

            if (s_categorizedTutorials[category].Count > 0)
            {
                intoItem.AddChild(new JournalTreeListTutorial()
                {
                    Category = category,
                    Tutorials = matchingTutorials
                });
            }
        }
    }

    //-----------------------------------------------------
    // JournalTreeListTutorial

    /// <summary>
    /// Tree list content for one tutorial category; its children are the tutorials of that category, sorted by title.
    /// </summary>

    public class JournalTreeListTutorial : ITreeListContentWithChildren
    {
        public TutorialCategoryEnum Category;
        public List<TutorialGameData> Tutorials = new List<TutorialGameData>();

        public JournalTreeListTutorial() { }

        /// <summary>
        /// Category names come from the GUI string table. None and any unlisted value fall through
        /// to the literal error label.
        /// </summary>
        public string GetTreeListDisplayName()
        {
            switch (Category)
            {
                case TutorialCategoryEnum.Basic:
                    return GuiStringTable.GetText(4613);
                case TutorialCategoryEnum.Combat:
                    return GuiStringTable.GetText(4614);
                case TutorialCategoryEnum.GameSystems:
                    return GuiStringTable.GetText(4615);
                case TutorialCategoryEnum.ShipManagement:
                    return GuiStringTable.GetText(3235);
                case TutorialCategoryEnum.ShipCombat:
                    return GuiStringTable.GetText(3583);
                case TutorialCategoryEnum.UI:
                    return GuiStringTable.GetText(4616);
                default:
                    return "*error* Uncategorized *error*";
            }
        }

        /// <summary>
        /// Sorting runs on every expansion and reorders Tutorials in place before the leaves are
        /// added.
        /// </summary>
        public void LoadTreeListChildren(UITreeListItem intoItem)
        {
            SortTutorials();

            foreach (TutorialGameData data in Tutorials)
            {
                intoItem.AddChild(data);
            }
        }

        public void SortTutorials()
        {
            // string.Compare uses the current culture and is case-sensitive by default, applied to
            // the display titles.
            Tutorials.Sort((a, b) => string.Compare(a.GetTitle(), b.GetTitle()));
        }
    }
}
