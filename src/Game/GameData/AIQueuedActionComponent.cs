using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// Data of an AI behaviour node whose state is QueuedActionState (the AI manager maps one to the other); the state reads nothing from it.
    /// </summary>
    public class AIQueuedActionComponent : GameDataComponent
    {
        private static AIQueuedActionComponent s_empty;
        public static AIQueuedActionComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AIQueuedActionComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AIQueuedActionComponent()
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
