using System;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Tree list leaf that is always visible and shown by its Title. Title and Text both read from
    /// the Cyclopedia table.
    /// </summary>
    [Serializable]
    public class CyclopediaEntry : ITreeListContent
    {

        public DatabaseString Title = new DatabaseString(StringTableType.Cyclopedia);
        public DatabaseString Text = new DatabaseString(StringTableType.Cyclopedia);

        /// <summary>
        /// An extra note on how this cyclopedia entry is designed for designers and writers to keep track of why it is how it is, to keep consistency
        /// throughout the game.
        /// </summary>
        public string DesignerNote;

        /// <summary>
        /// Optional. Null makes UIJournalCyclopediaContent hide the image and use the full text
        /// width.
        /// </summary>
        public Texture2D Image;

        public CyclopediaEntry()
        {
        }

        public bool IsVisible()
        {
            return true;
        }

        public string GetTreeListDisplayName()
        {
            return Title.GetText();
        }
    }
}
