using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Data of an AI behaviour node whose state is PetInvestigateState (the AI manager maps one to the other); the state reads nothing from it.
    /// </summary>
    public class AIPetInvestigateComponent : GameDataComponent
    {
        private static AIPetInvestigateComponent s_empty;
        public static AIPetInvestigateComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIPetInvestigateComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIPetInvestigateComponent()
        {
        }



        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    JsonUtilities.DiscardNextBlock(jsonReader);
                }
                else if (jsonReader.TokenType == JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
