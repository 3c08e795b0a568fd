using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Data of an AI behaviour node whose state is PushedBackState (the AI manager maps one to the other); the state reads nothing from it.
    /// </summary>
    public class AIPushedBackComponent : GameDataComponent
    {
        private static AIPushedBackComponent s_empty;
        public static AIPushedBackComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIPushedBackComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIPushedBackComponent()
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
