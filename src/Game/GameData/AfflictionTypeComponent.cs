/*
 * Reads an affliction type's name ID, icon, associated attribute ID, hard-counter type ID and list
 * of affliction IDs from JSON, then resolves those IDs to objects through the data provider. Parse
 * first resets everything to the empty defaults, and UpdateReferences must run after it to fill
 * the object references. Single references fall back to shared empty objects, while the affliction
 * list keeps only the IDs that resolve. A lazily built Empty instance serves records that lack
 * this part.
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
    /// Parsed part of a AfflictionType record: the values its record and references read.
    /// </summary>
    public class AfflictionTypeComponent : GameDataComponent
    {
        private static AfflictionTypeComponent s_empty;
        public static AfflictionTypeComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AfflictionTypeComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AfflictionTypeComponent()
        {
        }

        public int DisplayName { get; private set; }
        public StringTableType DisplayNameStringTable { get { return StringTableType.StatusEffects; } }
        public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
        public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
        public string Icon { get; private set; }
        public AttributeGameData AssociatedAttribute { get; private set; }
        public Guid AssociatedAttributeID { get; private set; }
        public AfflictionTypeGameData HardCountersType { get; private set; }
        public Guid HardCountersTypeID { get; private set; }
        public List<AfflictionGameData> Afflictions { get; private set; }
        public List<Guid> AfflictionsIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // Each lookup that misses, or returns another type, is replaced with the matching
            // shared empty object.
            AssociatedAttribute = gameDataManager.GetGameDataObject(AssociatedAttributeID) as AttributeGameData;
            if (AssociatedAttribute == null)
            {
                AssociatedAttribute = Game.GameData.AttributeGameData.Empty;
            }
            HardCountersType = gameDataManager.GetGameDataObject(HardCountersTypeID) as AfflictionTypeGameData;
            if (HardCountersType == null)
            {
                HardCountersType = Game.GameData.AfflictionTypeGameData.Empty;
            }
            // Unresolved IDs are skipped. If AfflictionsIDs holds four GUIDs and one is unknown,
            // Afflictions ends with three entries, and the rest keep their order.
            Afflictions = new List<AfflictionGameData>(AfflictionsIDs.Count);
            for (int i = 0; i < AfflictionsIDs.Count; ++i)
            {
                AfflictionGameData gameDataObject = gameDataManager.GetGameDataObject(AfflictionsIDs[i]) as AfflictionGameData;
                if (gameDataObject != null)
                {
                    Afflictions.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            // -1 is the name ID kept when the data gives none. The attribute and the counter type
            // start as shared empty objects, so they are never null before UpdateReferences.
            DisplayName = -1;
            AssociatedAttribute = Game.GameData.AttributeGameData.Empty;
            HardCountersType = Game.GameData.AfflictionTypeGameData.Empty;
            // Both lists start empty, so UpdateReferences can run on a record that had no
            // AfflictionsIDs key.
            AfflictionsIDs = new List<Guid>();
            Afflictions = new List<AfflictionGameData>();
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
                    if (propertyName.Equals("DisplayName"))
                    {
                        // Throws if the value is JSON null, because Value is then read from an
                        // empty nullable.
                        DisplayName = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Icon"))
                    {
                        Icon = jsonReader.ReadAsString();
                    }
                    else if (propertyName.Equals("AssociatedAttributeID"))
                    {
                        AssociatedAttributeID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("HardCountersTypeID"))
                    {
                        // new Guid throws on a null or malformed string, and the exception
                        // propagates out of Parse for the whole record.
                        HardCountersTypeID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("AfflictionsIDs"))
                    {
                        AfflictionsIDs = GameDataObject.ParseGuidArray(jsonReader);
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
