/*
 * Pairs a weather condition with a RandomDuration. Parse reads the nested RandomDuration object
 * and the condition's Guid. UpdateReferences, run after Parse, resolves the Guid to a
 * WeatherConditionGameData through the provider and falls back to WeatherConditionGameData.Empty
 * when nothing of that type is found. InitEmptyComponent sets the same fallback, so
 * WeatherCondition is non-null after either step.
 */
using System;
using UnityEngine;

namespace Game.GameData
{
    public class RandomWeatherCondition : Onyx.GameDataStructure
    {
        public RandomWeatherCondition()
        {
        }

        /// <summary>
        /// Stays null when the JSON has no "RandomDuration" key, since neither InitEmptyComponent
        /// nor UpdateReferences sets it.
        /// </summary>
        public RandomDuration RandomDuration { get; set; }

        public WeatherConditionGameData WeatherCondition { get; private set; }

        public Guid WeatherConditionID { get; private set; }

        public override void UpdateReferences(Onyx.IGameDataProvider gameDataManager)
        {
            WeatherCondition = gameDataManager.GetGameDataObject(WeatherConditionID) as WeatherConditionGameData;
            if (WeatherCondition == null)
            {
                WeatherCondition = WeatherConditionGameData.Empty;
            }
        }

        protected override void InitEmptyComponent()
        {
            WeatherCondition = WeatherConditionGameData.Empty;
        }

        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            // Cheat-Sheet for how this data looks in the Json File:
            //"RandomDuration": {
            //    "Probability": 60,
            //    "MinDuration": 12.000000,
            //    "MaxDuration": 120.000000
            //},
            //"WeatherConditionID": "6ce96ef9-0133-46be-890e-a443da841202"
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string value = jsonReader.Value as string;
                    if (value.Equals("RandomDuration"))
                    {
                        // The object is created first, so the static Onyx.GameDataStructure.Parse
                        // receives this new instance along with the reader. A repeated key
                        // replaces the earlier instance.
                        RandomDuration = new RandomDuration();
                        Onyx.GameDataStructure.Parse(jsonReader, RandomDuration);
                    }
                    else if (value.Equals("WeatherConditionID"))
                    {
                        // A malformed Guid string throws FormatException, and a JSON null throws
                        // ArgumentNullException.
                        WeatherConditionID = new Guid(jsonReader.ReadAsString());
                    }
                    else
                    {
                        Onyx.JsonUtilities.DiscardNextBlock(jsonReader);
                    }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
    }
}
