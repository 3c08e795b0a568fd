/*
 * Builds the class text shown in the attached TextMeshPro label for the character picked by the
 * parent selectors. ReloadCharacter reads gender, level, class title, per-class level data and
 * multiclass state from the first selector that has a selection: instance, then creation, then
 * data. For a single-class character it appends subclass names. It then wraps the title with the
 * ordinal level. For a multiclassed character it appends a per-class breakdown, either indented on
 * new lines or inline with commas.
 */
using System.Collections.Generic;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Fills the attached Label with the name of the selected character's class.
    /// </summary>
    [ClassTooltip("Fills the attached Label with the name of the selected character's class.")]
    [RequireComponent(typeof(TextMeshPro))]
    public class UICharacterClassNameGetter : UIParentCharacterSelectorListener
    {
        /// <summary>
        /// The attached Label object.
        /// </summary>
        private TextMeshPro m_label;

        /// <summary>
        /// If set, the label will include a breakdown of each class for multiclass characters.
        /// </summary>
        [Tooltip("If set, the label will include a breakdown of each class for multiclass characters.")][SerializeField]
        private bool m_includeBreakdown;

        /// <summary>
        /// If set, the label will include a breakdown of each class for multiclass characters.
        /// </summary>
        [Tooltip("If set, the label will include a breakdown of each class for multiclass characters.")][SerializeField]
        private bool m_includeBreakdownInline;

        /// <summary>
        /// If set, the label will also mention the character's level.
        /// </summary>
        [Tooltip("If set, the label will also mention the character's level.")][SerializeField]
        private bool m_includeLevel = true;

        /// <summary>
        /// Applies both to the single-class suffix and to the multiclass breakdown. In the
        /// breakdown, a subclass is also left out when its SummaryText is negative.
        /// </summary>
        [Tooltip("If set, the label will include the names of each subclass, too.")][SerializeField]
        bool m_includeSubclasses = true;

        /// <summary>
        /// The dataObject (CharacterStats or CharacterCreationCharacter) associated with this UI object (according to the parent character selector)
        /// </summary>
        /// <value>The m_character.</value>
        CharacterCreationCharacter m_character
        {
            // Does no null check of its own, so read it only after ParentCreationSelector and its
            // selection are known to be non-null, as ReloadCharacter does.
            get
            {
                return ParentCreationSelector.SelectedObject;
            }
        }
        /// <summary>
        /// Like m_character, this must only be read once ParentInstanceSelector and its selection
        /// have been checked for null.
        /// </summary>
        CharacterStats m_characterStats
        {
            get
            {
                return ParentInstanceSelector.SelectedObject;
            }
        }

        protected override void ReloadCharacter()
        {
            // Base reload runs first; the label text is then rebuilt from scratch on every call.
            base.ReloadCharacter();

            // Try to get the label if it's not already set up.
            if (m_label == null)
                m_label = GetComponent<TextMeshPro>();
            // These defaults cover the case where no selector has a selection: the title stays
            // empty, level 0 skips the level wrapper and null level data skips both subclass
            // passes, so the label ends up blank.
            var gender = Game.GameData.Gender.Neuter;
            var level = 0;
            var classTitle = string.Empty;
            var isMulticlassed = false;
            Dictionary<Game.GameData.CharacterClass, CharacterClassLevelData> allClassLevelData = null;

            //Deterimine which class to use based on our current parent selector.
            //Subclass data is not stored in multiclass levels, so we need to check that first.
            if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                gender = m_characterStats.Gender;
                level = m_characterStats.Level;
                classTitle = m_characterStats.CharacterClassTitle;
                allClassLevelData = m_characterStats.GetAllClassLevelData();
                isMulticlassed = m_characterStats.IsMulticlassed();

                // Only a single-class title gets a game-data link here; a multiclass title stays
                // plain because the breakdown links each class on its own.
                if (!isMulticlassed)
                {
                    classTitle = GameDataUtility.AddGameDataLink(m_characterStats.GetSingleClass(), classTitle);
                }

            }
            else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                gender = (Game.GameData.Gender)m_character.Gender;
                level = m_character.GetCharacterLevel();
                var classTitleStringID = m_character.GetClassTitleStringID();

                // A string ID of -1 means there is no title, so classTitle stays empty rather than
                // being looked up.
                if (classTitleStringID != -1)
                {
                    classTitle = GuiStringTable.GetText(classTitleStringID, gender);
                }
                allClassLevelData = m_character.AllClassLevelData;
                isMulticlassed = m_character.IsMulticlassed();
            }
            else if (ParentDataSelector != null && ParentDataSelector.SelectedObject != null)
            {
                gender = ParentDataSelector.SelectedObject.Gender;
                level = ParentDataSelector.SelectedObject.GetCharacterLevel();
                var classTitleStringID = ParentDataSelector.SelectedObject.GetClassTitleStringID();

                if (classTitleStringID != -1)
                {
                    // Same -1 guard as the creation branch; text is chosen by the converted
                    // gender.
                    classTitle = GuiStringTable.GetText(classTitleStringID, gender);
                }
                allClassLevelData = ParentDataSelector.SelectedObject.GetAllClassLevelData();
                isMulticlassed = ParentDataSelector.SelectedObject.IsMulticlassed();
            }

            if (allClassLevelData != null)
            {
                if (!isMulticlassed)
                {
                    // Every entry that has a class and a non-empty subclass adds one
                    // 1731-formatted, linked subclass name to the end of the title.
                    if (m_includeSubclasses)
                    {
                        foreach (var pair in allClassLevelData)
                        {
                            if (pair.Value.HasClass())
                            {
                                if (DataObject.IsNullOrEmpty(pair.Value.CharacterSubClass))
                                    continue;

                                var subClass = pair.Value.CharacterSubClass;
                                classTitle += GuiStringTable.Format(1731, new object[] { GameDataUtility.AddGameDataLink(subClass, subClass.GetDisplayName(gender)) });
                            }
                        }
                    }
                }
            }

            if (m_includeLevel)
            {
                if (level > 0)
                {
                    // Level 0 or below leaves the title unwrapped; for level 3 the format gets
                    // Ordinal.Get(3) and the title so far as its two arguments.
                    classTitle = GuiStringTable.Format(1485, new object[] { Ordinal.Get(level), classTitle });
                }
            }
            // Either flag turns the breakdown on; when both are set, the inline form wins, since
            // every later check tests m_includeBreakdownInline.
            var allowBreakdown = m_includeBreakdown || m_includeBreakdownInline;

            if (allClassLevelData != null)
            {
                if (isMulticlassed)
                {
                    if (allowBreakdown)
                    {
                        var breakdown = new System.Text.StringBuilder();

                        // The 15% indent tag opened here is closed by the "</indent>" appended
                        // after the loop; both are skipped in inline mode.
                        if (!m_includeBreakdownInline)
                            breakdown.Append(TextTagging.CreatePercentageIndentTag(15f));

                        var first = true;
                        foreach (var pair in allClassLevelData)
                        {
                            // Entries whose class is None or that have no class are skipped before
                            // the lookup, so they add no icon, separator or name.
                            if (pair.Value.CharacterClass == Game.GameData.CharacterClass.None)
                                continue;

                            if (!pair.Value.HasClass())
                                continue;

                            Game.GameData.CharacterClassGameData classGameData = CustomGameDataLookup.GetCharacterClassGameDataObject(pair.Key);

                            // In inline mode a comma goes before every shown entry except the
                            // first. In indented mode each entry starts with a newline, so the
                            // first class goes on the line below the title.
                            if (m_includeBreakdownInline)
                            {
                                if (!first)
                                {
                                    breakdown.Append(GuiStringTable.Comma());
                                }
                            }
                            else
                            {
                                breakdown.Append("\n");
                            }

                            // The sprite tag uses the icon path's file name without its extension,
                            // so "Icons/fighter.png" gives "fighter".
                            breakdown.Append(TextTagging.CreateTintedSpriteTag(System.IO.Path.GetFileNameWithoutExtension(classGameData.Icon)));
                            // A non-breaking space keeps the icon and the class name from being
                            // split across lines.
                            breakdown.Append('\u00A0');
                            breakdown.Append(GameDataUtility.AddGameDataLink(classGameData, classGameData.GetDisplayName(gender)));

                            if (!DataObject.IsNullOrEmpty(pair.Value.CharacterSubClass) && pair.Value.CharacterSubClass.SummaryText >= 0
                                && m_includeSubclasses)
                            {
                                var subClass = pair.Value.CharacterSubClass;
                                breakdown.AppendGuiFormat(1731, new object[] { GameDataUtility.AddGameDataLink(subClass, subClass.GetDisplayName(gender)) });
                            }
                            // Cleared only after an entry is actually written, so skipped entries
                            // never use up the no-comma first position.
                            first = false;
                        }
                        if (!m_includeBreakdownInline)
                            breakdown.Append("</indent>");

                        // Inline mode passes the whole breakdown as the single argument of format
                        // 1731; indented mode appends it as it is.
                        if (m_includeBreakdownInline)
                            classTitle += GuiStringTable.Format(1731, new object[] { breakdown.ToString() });
                        else
                            classTitle += breakdown.ToString();
                    }
                }
            }

            m_label.text = classTitle;
        }
    }
}
