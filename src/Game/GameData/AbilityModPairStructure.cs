/*
 * Holds one ability and the mods applied to it, first as GUIDs read from JSON and then as resolved
 * objects. Parse resets to empty values and fills AbilityID and ModsIDs. UpdateReferences is
 * called afterwards with a data provider and turns those IDs into Ability and Mods. Until
 * UpdateReferences runs, Ability is the shared empty ability and Mods is an empty list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The mods a talent applies to one ability.
    /// </summary>
    public class AbilityModPairStructure : GameDataStructure
    {
        public AbilityModPairStructure()
        {
        }

        public GenericAbilityGameData Ability { get; private set; }
        public Guid AbilityID { get; private set; }
        public List<AbilityModGameData> Mods { get; private set; }
        public List<Guid> ModsIDs { get; private set; }

        /// <summary>
        /// An ability ID that the provider can't resolve, or that resolves to another type, gives
        /// the shared empty ability rather than null. Unresolved mod IDs are dropped, so Mods can
        /// be shorter than ModsIDs. For example, three IDs with one unknown give a list of two, and
        /// positions in the two lists no longer match.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            Ability = gameDataManager.GetGameDataObject(AbilityID) as GenericAbilityGameData;
            if (Ability == null)
            {
                Ability = Game.GameData.GenericAbilityGameData.Empty;
            }
            // Capacity is sized for every ID resolving. The list is rebuilt on each call, so
            // calling again does not add duplicates.
            Mods = new List<AbilityModGameData>(ModsIDs.Count);
            for (int i = 0; i < ModsIDs.Count; ++i)
            {
                AbilityModGameData gameDataObject = gameDataManager.GetGameDataObject(ModsIDs[i]) as AbilityModGameData;
                if (gameDataObject != null)
                {
                    Mods.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            Ability = Game.GameData.GenericAbilityGameData.Empty;
            ModsIDs = new List<Guid>();
            Mods = new List<AbilityModGameData>();
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            // Values the data leaves out read as the empty record's.
            InitEmptyComponent();
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    // Each recognised key reads its own value. Any other key has its whole value
                    // skipped, so the loop stays on the object's property names. new Guid throws
                    // when the value is null or not a GUID.
                    if (propertyName.Equals("AbilityID"))
                    {
                        AbilityID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ModsIDs"))
                    {
                        ModsIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    // The branches above consume nested values, so the first EndObject seen here
                    // closes this structure and leaves the reader just past it.
                    return;
                }
            }
        }
    }
}
