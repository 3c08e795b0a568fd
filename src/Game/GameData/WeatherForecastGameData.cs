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
