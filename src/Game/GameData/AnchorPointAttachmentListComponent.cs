/*
 * Holds an array of attachment items parsed from JSON and forwards reference resolution to each
 * item. Parse resets the array to empty before reading, so a record without the key ends with zero
 * items rather than null. UpdateReferences must follow Parse, and it visits the items in array
 * order.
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
    /// Parsed part of a AnchorPointAttachmentList record: the values its record and references read.
    /// </summary>
    public class AnchorPointAttachmentListComponent : GameDataComponent
    {
        private static AnchorPointAttachmentListComponent s_empty;
        public static AnchorPointAttachmentListComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AnchorPointAttachmentListComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        public AnchorPointAttachmentListComponent()
        {
        }

        public AnchorPointAttachmentItem[] AnchorPointAttachmentList { get; private set; }

        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            // After InitEmptyComponent or Parse the array is never null, so this loop runs zero
            // times when no items were given.
            for (int i = 0; i < AnchorPointAttachmentList.Length; ++i)
            {
                AnchorPointAttachmentList[i].UpdateReferences(gameDataManager);
            }
        }

        protected override void InitEmptyComponent()
        {
            // A zero-length array rather than null, so Length and loops also work on the Empty
            // instance.
            AnchorPointAttachmentList = new AnchorPointAttachmentItem[0];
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
                    if (propertyName.Equals("AnchorPointAttachmentList"))
                    {
                        // The key's array replaces the empty default; if the key appears twice,
                        // the last array wins.
                        AnchorPointAttachmentList = GameDataObject.ParseArray<AnchorPointAttachmentItem>(jsonReader);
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
