/*
 * Gathers the settings for character progression: a racial table and a proficiencies table
 * referenced by Guid, one table per character class, and five integer limits for character
 * creation. Parse reads the Guids, the class table array and the integers. UpdateReferences must
 * follow to resolve the two table Guids into ClassProgressionTableGameData and to let each
 * ClassProgressionTable resolve its own TableID through the same provider. Failed lookups fall
 * back to ClassProgressionTableGameData.Empty, so after UpdateReferences neither top-level table
 * is null.
 */
#region

using Newtonsoft.Json;


#endregion

namespace Game.GameData
{
    public class ProgressionTableManagerComponent : Onyx.GameDataComponent
    {
        private static ProgressionTableManagerComponent s_empty;

        public static ProgressionTableManagerComponent Empty
        {
            get
            {
                if(s_empty == null)
                {
                    s_empty = new ProgressionTableManagerComponent();
                    s_empty.InitEmptyComponent();
                }

                return s_empty;
            }
        }

        public ClassProgressionTableGameData RacialProgressionTable { get; private set; }

        public System.Guid RacialProgressionTableID { get; private set; }

        public ClassProgressionTableGameData ProficienciesProgressionTable { get; private set; }

        public System.Guid ProficienciesProgressionTableID { get; private set; }

        /// <summary>
        /// Entries keep their JSON order, each pairing a CharacterClass with a table reference that
        /// UpdateReferences resolves.
        /// </summary>
        public ClassProgressionTable[] ClassTables { get; set; }

        /// <summary>
        /// The five character creation integers are stored exactly as read and default to 0 when
        /// absent from the JSON.
        /// </summary>
        public int CharacterCreationAttributePoints { get; private set; }

        public int CharacterCreationMaxAttributeGulf { get; private set; }

        public int CharacterCreationAttributeMinimum { get; private set; }

        public int CharacterCreationAttributeMaximum { get; private set; }

        public int CharacterCreationBaseStat { get; private set; }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            RacialProgressionTable = gameDataManager.GetGameDataObject(RacialProgressionTableID) as ClassProgressionTableGameData;
            if(RacialProgressionTable == null)
            {
                RacialProgressionTable = ClassProgressionTableGameData.Empty;
            }
            ProficienciesProgressionTable = gameDataManager.GetGameDataObject(ProficienciesProgressionTableID) as ClassProgressionTableGameData;
            if(ProficienciesProgressionTable == null)
            {
                ProficienciesProgressionTable = ClassProgressionTableGameData.Empty;
            }

            // A missing class table array becomes empty, so the loop runs zero times instead of
            // throwing.
            if(ClassTables == null)
            {
                ClassTables = new ClassProgressionTable[0];
            }
            for(int i = 0; i < ClassTables.Length; i++)
            {
                // Each class table resolves its own TableID, so a missing table falls back to the
                // empty table for that class only.
                ClassTables[i].UpdateReferences(gameDataManager);
            }
        }

        /// <summary>
        /// Both tables point at the shared empty table and the class list is empty, so the Empty
        /// instance can be read without null checks.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            RacialProgressionTable = ClassProgressionTableGameData.Empty;
            ProficienciesProgressionTable = ClassProgressionTableGameData.Empty;
            ClassTables = new ClassProgressionTable[0];

        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while(jsonReader.Read())
            {
                if(jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if(propertyName.Equals("RacialProgressionTableID"))
                    {
                        RacialProgressionTableID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("ProficienciesProgressionTableID"))
                    {
                        ProficienciesProgressionTableID = new System.Guid(jsonReader.ReadAsString());
                    }
                    else if(propertyName.Equals("ClassTables"))
                    {
                        // The array parser consumes the whole JSON array, so the loop resumes at
                        // the next property of this component.
                        ClassTables = Onyx.GameDataObject.ParseArray<ClassProgressionTable>(jsonReader);
                    }
                    else if(propertyName.Equals("CharacterCreationAttributePoints"))
                    {
                        // Value throws InvalidOperationException when the JSON holds null, so each
                        // of these integers must be a number whenever its property appears.
                        CharacterCreationAttributePoints = jsonReader.ReadAsInt32().Value;
                    }
                    else if(propertyName.Equals("CharacterCreationMaxAttributeGulf"))
                    {
                        CharacterCreationMaxAttributeGulf = jsonReader.ReadAsInt32().Value;
                    }
                    else if(propertyName.Equals("CharacterCreationAttributeMinimum"))
                    {
                        CharacterCreationAttributeMinimum = jsonReader.ReadAsInt32().Value;
                    }
                    else if(propertyName.Equals("CharacterCreationAttributeMaximum"))
                    {
                        CharacterCreationAttributeMaximum = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("CharacterCreationBaseStat"))
                    {
                        CharacterCreationBaseStat = jsonReader.ReadAsInt32().Value;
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
