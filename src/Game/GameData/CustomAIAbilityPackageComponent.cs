/*
 * Holds one AI ability package. Parse reads a list of ability ids and a single base ability id
 * from JSON, and UpdateReferences turns them into ability objects. The list keeps only ids that
 * resolve to a GenericAbilityGameData. The base reference falls back to
 * GenericAbilityGameData.Empty, so it is not null after InitEmptyComponent or UpdateReferences.
 * The constructor sets nothing, so Parse (or the Empty path) has to run before UpdateReferences.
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
    /// The abilities a custom AI ability package offers, and the base ability they derive from.
    /// </summary>
    public class CustomAIAbilityPackageComponent : GameDataComponent
    {
        private static CustomAIAbilityPackageComponent s_empty;
        /// <summary>
        /// Built once on first read; InitEmptyComponent gives it empty lists and the empty base
        /// ability.
        /// </summary>
        public static CustomAIAbilityPackageComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new CustomAIAbilityPackageComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public CustomAIAbilityPackageComponent()
        {
        }

        public List<GenericAbilityGameData> Abilities { get; private set; }
        public List<Guid> AbilitiesIDs { get; private set; }
        public GenericAbilityGameData BaseAbilityReference { get; private set; }
        public Guid BaseAbilityReferenceID { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // The list is rebuilt on each call. For example, ids [A, B] where B is not an ability
            // give Abilities [A].
            Abilities = new List<GenericAbilityGameData>(AbilitiesIDs.Count);
            for (int i = 0; i < AbilitiesIDs.Count; ++i)
            {
                GenericAbilityGameData gameDataObject = gameDataManager.GetGameDataObject(AbilitiesIDs[i]) as GenericAbilityGameData;
                if (gameDataObject != null)
                {
                    Abilities.Add(gameDataObject);
                }
            }
            // An id that does not resolve to an ability falls back to Empty here, whereas
            // unresolved entries in the list are dropped.
            BaseAbilityReference = gameDataManager.GetGameDataObject(BaseAbilityReferenceID) as GenericAbilityGameData;
            if (BaseAbilityReference == null)
            {
                BaseAbilityReference = Game.GameData.GenericAbilityGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            AbilitiesIDs = new List<Guid>();
            Abilities = new List<GenericAbilityGameData>();
            BaseAbilityReference = Game.GameData.GenericAbilityGameData.Empty;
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
                    if (propertyName.Equals("AbilitiesIDs"))
                    {
                        AbilitiesIDs = GameDataObject.ParseGuidArray(jsonReader);
                    }
                    else if (propertyName.Equals("BaseAbilityReferenceID"))
                    {
                        // new Guid(string) throws FormatException for text that is not a GUID, and
                        // ArgumentNullException for a JSON null.
                        BaseAbilityReferenceID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
