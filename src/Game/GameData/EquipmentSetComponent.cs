using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// The starting look of a character: head and chest pieces and the props it carries.
    /// </summary>
    public class EquipmentSetComponent : GameDataComponent
    {
        private static EquipmentSetComponent s_empty;
        public static EquipmentSetComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new EquipmentSetComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public EquipmentSetComponent()
        {
        }

        public EquippableGameData Head { get; private set; }
        public Guid HeadID { get; private set; }
        public EquippableGameData Chest { get; private set; }
        public Guid ChestID { get; private set; }
        public List<PropInfoGameData> Props { get; private set; }
        public List<Guid> PropsIDs { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            Head = gameDataManager.GetGameDataObject(HeadID) as EquippableGameData;
            Chest = gameDataManager.GetGameDataObject(ChestID) as EquippableGameData;
            Props = new List<PropInfoGameData>(PropsIDs.Count);
            for (int i = 0; i < PropsIDs.Count; ++i)
            {
                PropInfoGameData gameDataObject = gameDataManager.GetGameDataObject(PropsIDs[i]) as PropInfoGameData;
                if (gameDataObject != null)
                {
                    Props.Add(gameDataObject);
                }
            }
        }

        protected override void InitEmptyComponent()
        {
            PropsIDs = new List<Guid>();
            Props = new List<PropInfoGameData>();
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
                    if (propertyName.Equals("HeadID"))
                    {
                        HeadID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("ChestID"))
                    {
                        ChestID = new Guid(jsonReader.ReadAsString());
                    }
                    else if (propertyName.Equals("PropsIDs"))
                    {
                        PropsIDs = GameDataObject.ParseGuidArray(jsonReader);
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
