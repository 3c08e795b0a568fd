/*
 * Holds the list of RandomWeatherCondition entries that a forecast can pick from. Parse reads them
 * as an array. UpdateReferences then has each entry resolve its own references through the data
 * provider, so Parse must come first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Weather conditions a map can have and how long each lasts.
	/// </summary>
	public class WeatherForecastComponent : GameDataComponent
	{
		private static WeatherForecastComponent s_empty;

		public static WeatherForecastComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeatherForecastComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public RandomWeatherCondition[] WeatherConditions { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A forecast whose JSON had no WeatherConditions gets an empty array here. The loop
			// below, and any later reader, then see zero entries instead of null.
			if (WeatherConditions == null)
			{
				WeatherConditions = new RandomWeatherCondition[0];
			}
			for (int i = 0; i < WeatherConditions.Length; i++)
			{
				WeatherConditions[i].UpdateReferences(gameDataManager);
			}
		}

		protected override void InitEmptyComponent()
		{
			WeatherConditions = new RandomWeatherCondition[0];
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("WeatherConditions"))
					{
						WeatherConditions = GameDataObject.ParseArray<RandomWeatherCondition>(jsonReader);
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
