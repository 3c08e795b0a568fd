/*
 * Loads an achievement's Steam API name from game data. The component reads only the
 * AchievementAPIName property and skips every other property, and a shared Empty instance acts as
 * a placeholder.
 */
using System;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
    /// <summary>
    /// This provides achievements with an optional Steam API Name
    /// </summary>
    public class AchievementComponent : GameDataComponent
    {
        public AchievementComponent() { }
        
        static AchievementComponent s_empty;
        /// <summary>
        /// Created on first access and then reused; the AchievementAPIName of this placeholder
        /// stays unset.
        /// </summary>
        public static AchievementComponent Empty
        {
            get
            {
                if (s_empty == null)
                {
                    s_empty = new AchievementComponent();
                    s_empty.InitEmptyComponent();
                }
                return s_empty;
            }
        }

        /// <summary>
        /// The name provided to Steam for this achievement
        /// </summary>
        public string AchievementAPIName { get; private set; }

        public override void Parse(JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == JsonToken.PropertyName)
                {
                    string prop = jsonReader.Value as string;

                    // If the JSON has no AchievementAPIName, the property stays null.
                    if(prop.Equals("AchievementAPIName"))
                        AchievementAPIName = jsonReader.ReadAsString();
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
