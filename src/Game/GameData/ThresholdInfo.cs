/*
 * Reads, from a JSON object, which conversation and node a relationship threshold starts and the
 * conditional expression that guards it. The conversation is stored as a ConversationReference
 * built from the ConversationID GUID rather than as the raw GUID.
 */
using System;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using Onyx;

namespace Game.GameData
{
    /// <summary>
    /// What a companion does when a relationship reaches a threshold: start a conversation at a
    /// node, when the conditionals pass.
    /// </summary>
    public class ThresholdInfo : GameDataStructure
    {
        public ThresholdInfo()
        {
        }

        /// <summary>
        /// Initialised to new instances so that Conversation and Conditionals are not null when the
        /// JSON omits them; Node then stays 0.
        /// </summary>
        public ConversationReference Conversation { get; private set; } = new ConversationReference();
        public int Node { get; private set; }
        public ConditionalExpression Conditionals { get; private set; } = new ConditionalExpression();

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;
                    if (propertyName.Equals("ConversationID"))
                    {
                        // new Guid throws FormatException when the string is not a GUID and
                        // ArgumentNullException when it is null.
                        Conversation = new ConversationReference(new Guid(jsonReader.ReadAsString()));
                    }
                    else if (propertyName.Equals("Node"))
                    {
                        Node = jsonReader.ReadAsInt32().Value;
                    }
                    else if (propertyName.Equals("Conditionals"))
                    {
                        Conditionals = GameDataObject.ParseConditional(jsonReader);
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
