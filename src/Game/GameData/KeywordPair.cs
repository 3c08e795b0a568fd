/*
 * Pairs two ability keywords by GUID and resolves them into keyword objects. Parse stores only the
 * two IDs. UpdateReferences must then look them up, falling back to KeywordGameData.Empty for any
 * ID that does not resolve.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Onyx;
using Game.GameData;

namespace Game.GameData
{
    /// <summary>
    /// This is just a structure that provides two ability keywords that are considered
    /// at odds with each other.
    /// </summary>
    public class KeywordPair : GameDataStructure
    {
        public KeywordPair() { }

        public KeywordGameData KeywordA { get; private set; }
        public Guid KeywordAID { get; private set;  }

        public KeywordGameData KeywordB { get; private set; }
        public Guid KeywordBID { get; private set; }

        /// <summary>
        /// A missing ID, or one that belongs to a non-keyword object, yields null from the cast,
        /// and the Empty keyword replaces it.
        /// </summary>
        public override void UpdateReferences(IGameDataProvider gameDataManager)
        {
            KeywordA = gameDataManager.GetGameDataObject(KeywordAID) as KeywordGameData;
            if (KeywordA == null)
                KeywordA = KeywordGameData.Empty;

            KeywordB = gameDataManager.GetGameDataObject(KeywordBID) as KeywordGameData;
            if (KeywordB == null)
                KeywordB = KeywordGameData.Empty;
        }

        /// <summary>
        /// Gives a placeholder pair two non-null keywords without any lookup.
        /// </summary>
        protected override void InitEmptyComponent()
        {
            KeywordA = KeywordGameData.Empty;
            KeywordB = KeywordGameData.Empty;
        }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string prop = jsonReader.Value as string;

                    // new Guid throws FormatException on a malformed string, and it also throws
                    // when the JSON value is null.
                    if(prop.Equals("KeywordAID"))
                        KeywordAID = new Guid(jsonReader.ReadAsString());
                    else if(prop.Equals("KeywordBID"))
                        KeywordBID = new Guid(jsonReader.ReadAsString());
                    else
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
