using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The weather a map can have.
	/// </summary>
	public class WeatherForecastGameData : GameDataObject
	{
		public const string DataTypeID = "0a2c4e6d-8b1f-4e3a-b5c7-5d1f3b7a9e20";
		public const string BundleName = "global";

		private static WeatherForecastGameData s_empty;

		public static WeatherForecastGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeatherForecastGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeatherForecastComponent WeatherForecastComponent { get; private set; }

		public RandomWeatherCondition[] WeatherConditions { get { return WeatherForecastComponent.WeatherConditions; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WeatherForecastComponent = GetComponent(typeof(WeatherForecastComponent)) as WeatherForecastComponent;
			if (WeatherForecastComponent == null)
			{
				WeatherForecastComponent = Game.GameData.WeatherForecastComponent.Empty;
			}
		}
	}
}
