/*
 * Holds a character subclass's string-table ids, its parent class and the subclasses it cannot be
 * combined with. Loading happens in two phases. Parse stores only Guids (ForClassID and
 * BannedSubclassesIDs), and UpdateReferences must run afterwards with the game-data provider to
 * turn them into objects. Until then, ForClass is null and BannedSubclasses is the empty list from
 * the constructor. The exception is the Empty placeholder, whose ForClass is set at creation.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Onyx;
using Newtonsoft.Json;
using Game.GameData;

namespace Game.GameData
{
    public class CharacterSubClassComponent : GameDataComponent
    {
        private static CharacterSubClassComponent s_empty;
        public static CharacterSubClassComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CharacterSubClassComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public int DisplayName { get; private set; }
        /// <summary>
        /// The name and the description resolve through the Gui table, while the summary uses the
        /// Cyclopedia table. Swapping the tables would fetch an unrelated string that happens to
        /// share the id.
        /// </summary>
        public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }

        public int SummaryText { get; private set; }
        public StringTableType SummaryTextStringTable { get { return StringTableType.Cyclopedia; } }
        public string GetSummaryText() { return StringTableManager.GetText(SummaryTextStringTable, SummaryText); }
        public string GetSummaryText(Gender gender) { return StringTableManager.GetText(SummaryTextStringTable, SummaryText, gender); }

        public int DescriptionText { get; private set; }
        public StringTableType DescriptionTextStringTable { get { return StringTableType.Gui; } }
        public string GetDescriptionText() { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText); }
        public string GetDescriptionText(Gender gender) { return StringTableManager.GetText(DescriptionTextStringTable, DescriptionText, gender); }

        public CharacterClassGameData ForClass { get; private set; }
        public Guid ForClassID { get; private set; }

        public bool HideInCharacterCreation { get; private set; }
        public CharacterSubClassEnum Subclass { get; private set; }

        /// <summary>
        /// Subclasses of other classes that a multiclass character may not combine with this one.
        /// </summary>
        public List<CharacterSubClassGameData> BannedSubclasses { get; private set; }
        public List<Guid> BannedSubclassesIDs { get; private set; }

        /// <summary>
        /// Both lists start empty. A record without BannedSubclassesIDs therefore loops zero times
        /// in UpdateReferences and exposes an empty, non-null BannedSubclasses.
        /// </summary>
        public CharacterSubClassComponent()
        {
            BannedSubclassesIDs = new List<Guid>();
            BannedSubclasses = new List<CharacterSubClassGameData>();
        }

        #region GameDataObject Overrides
        /// <summary>
        /// Rebuilds BannedSubclasses from scratch on every call, so repeated calls don't accumulate
        /// entries. An unknown ForClassID falls back to the Empty class. Banned ids that don't
        /// resolve to a subclass are silently dropped, so three ids with one missing give a list of
        /// two.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            ForClass = gameDataManager.GetGameDataObject(ForClassID) as CharacterClassGameData;
            if (ForClass == null)
            {
                ForClass = Game.GameData.CharacterClassGameData.Empty;
            }
            BannedSubclasses = new List<CharacterSubClassGameData>(BannedSubclassesIDs.Count);
            for (int i = 0; i < BannedSubclassesIDs.Count; ++i)
            {
                CharacterSubClassGameData gameDataObject = gameDataManager.GetGameDataObject(BannedSubclassesIDs[i]) as CharacterSubClassGameData;
                if (gameDataObject != null)
                {
                    BannedSubclasses.Add(gameDataObject);
                }
            }
        }

        /// <summary>
        /// -1 is the "no string" id for all three texts. ForClass gets a placeholder so callers
        /// need not null-check it.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            ForClass = Game.GameData.CharacterClassGameData.Empty;
            DisplayName = -1;
            SummaryText = -1;
            DescriptionText = -1;
        }
        #endregion

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    
                    // Several values must be well-formed or Parse throws. ForClassID must be a
                    // valid Guid string. HideInCharacterCreation must be a string that bool.Parse
                    // accepts ("true" or "false" in any case). Subclass must be a case-sensitive
                    // enum name. A parsed BannedSubclassesIDs replaces the constructor's list.
                    if(propertyName.Equals("DisplayName")){DisplayName = jsonReader.ReadAsInt32().Value;}
                    else if(propertyName.Equals("SummaryText")){SummaryText = jsonReader.ReadAsInt32().Value;}
                    else if(propertyName.Equals("DescriptionText")){DescriptionText = jsonReader.ReadAsInt32().Value;}
                    else if(propertyName.Equals("ForClassID")){ForClassID = new Guid(jsonReader.ReadAsString());}
                    else if(propertyName.Equals("HideInCharacterCreation")){HideInCharacterCreation = bool.Parse(jsonReader.ReadAsString());}
                    else if(propertyName.Equals("Subclass")){Subclass = (CharacterSubClassEnum)Enum.Parse(typeof(CharacterSubClassEnum), jsonReader.ReadAsString());}
                    else if(propertyName.Equals("BannedSubclassesIDs")){BannedSubclassesIDs = GameDataObject.ParseGuidArray(jsonReader);}
                    else {JsonUtilities.DiscardNextBlock(jsonReader);}
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
