/*
 * Defines a progression table record and the per-class entry that points to one.
 * ClassProgressionTableGameData keeps its data in an attached ClassProgressionTableComponent,
 * found in AssignComponentLinks. From that component it answers two questions: the display name of
 * a category, and the ability point unlocks at a given level. ClassProgressionTable is a parsed
 * pair of a character class and a table Guid, which UpdateReferences turns into a table object.
 */
#region

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

#endregion

namespace Game.GameData
{
    public class ClassProgressionTableGameData : BaseProgressionTableGameData
    {
        public const string DataTypeID = "42f11248-4c19-4bb9-a7a9-2ee3ab57f09e";
        public const string BundleName = "progressiontables";

        private static ClassProgressionTableGameData s_empty;

        public static ClassProgressionTableGameData Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new ClassProgressionTableGameData();
                    s_empty.InitEmptyGameDataObject();
                }

                return s_empty;
            }
        }

        public ClassProgressionTableComponent ClassProgressionTableComponent { get; private set; }

        public ProgressionCategory[] CategoryNames
        {
            get { return ClassProgressionTableComponent.CategoryNames; }
        }

        public ProgressionPointUnlock[] AbilityPointUnlocks
        {
            get { return ClassProgressionTableComponent.AbilityPointUnlocks; }
        }

        /// <summary>
        /// Falls back to the shared empty component when none is attached. It must run before
        /// CategoryNames or AbilityPointUnlocks is read.
        /// </summary>
        public override void AssignComponentLinks()
        {
            base.AssignComponentLinks();
            ClassProgressionTableComponent = GetComponent(typeof(ClassProgressionTableComponent)) as ClassProgressionTableComponent;
            if (ClassProgressionTableComponent == null)
            {
                ClassProgressionTableComponent = Game.GameData.ClassProgressionTableComponent.Empty;
            }
        }

        /// <summary>
        /// Scans CategoryNames in order and returns the display name of the first entry whose
        /// Category the flag Has. For example, if the flag holds two categories, the one listed
        /// first wins. No match, or a null name list, gives an empty string.
        /// </summary>
        public string GetCategoryName(ProgressionCategoryFlag categoryFlag)
        {
            if(CategoryNames == null)
                return string.Empty;

            foreach(ProgressionCategory cat in CategoryNames)
            {
                if(categoryFlag.Has(cat.Category))
                {
                    return cat.GetDisplayName();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Evaluated lazily: the loop runs only when the result is enumerated. Each unlock whose
        /// Level equals the argument is yielded in table order, so the result may hold none, one or
        /// several.
        /// </summary>
        public IEnumerable<ProgressionPointUnlock> GetLevelAbilityPoints(int level)
        {
            foreach(ProgressionPointUnlock point in AbilityPointUnlocks)
            {
                if(point.Level == level)
                    yield return point;
            }
        }
    }

    public class ClassProgressionTable : Onyx.GameDataStructure
    {
        public CharacterClass CharacterClass { get; private set; }

        public ClassProgressionTableGameData Table { get; private set; }

        public System.Guid TableID { get; private set; }

        /// <summary>
        /// An unknown TableID, or one naming an object of another type, leaves Table as the shared
        /// empty table.
        /// </summary>
        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            Table = gameDataManager.GetGameDataObject(TableID) as ClassProgressionTableGameData;
            if(Table == null)
            {
                Table = ClassProgressionTableGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            Table = ClassProgressionTableGameData.Empty;

        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("CharacterClass"))
                    {
                        // Enum.Parse throws ArgumentException for a class name not in
                        // CharacterClass, ending the parse.
                        CharacterClass = (CharacterClass)
                        System.Enum.Parse(typeof(CharacterClass), jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("TableID"))
                    {
                        TableID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if(jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
