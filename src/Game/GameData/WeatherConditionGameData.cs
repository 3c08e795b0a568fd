/*
 * Describes one weather condition by gathering three components (wind, precipitation and air
 * conditions) and forwarding their values as flat properties. AssignComponentLinks fills the three
 * links in turn, and each one falls back to its own type's Empty. For example, a condition with
 * only wind data still reports precipitation values, taken from PrecipitationComponent.Empty. The
 * pass-through properties read the links directly, so AssignComponentLinks must have run before
 * they are used.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One weather condition: its wind, precipitation and air condition.
	/// </summary>
	public class WeatherConditionGameData : GameDataObject
	{
		private static WeatherConditionGameData s_empty;

		public static WeatherConditionGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeatherConditionGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WindComponent WindComponent { get; private set; }
		public PrecipitationComponent PrecipitationComponent { get; private set; }
		public AirConditionsComponent AirConditionsComponent { get; private set; }

		public WeatherStrengthType WindStrengthType { get { return WindComponent.WindStrengthType; } }
		public WindDirectionType WindDirectionType { get { return WindComponent.WindDirectionType; } }
		/// <summary>
		/// These floats come straight from the parsed JSON numbers, and no range is enforced on
		/// them.
		/// </summary>
		public float WindDirection { get { return WindComponent.WindDirection; } }
		public float WindStrength { get { return WindComponent.WindStrength; } }
		public float WindTurbulence { get { return WindComponent.WindTurbulence; } }
		public PrecipitationType PrecipitationType { get { return PrecipitationComponent.PrecipitationType; } }
		public WeatherStrengthType PrecipitationStrengthType { get { return PrecipitationComponent.PrecipitationStrengthType; } }
		public float PrecipitationStrength { get { return PrecipitationComponent.PrecipitationStrength; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WindComponent = GetComponent(typeof(WindComponent)) as WindComponent;
			if (WindComponent == null)
			{
				WindComponent = Game.GameData.WindComponent.Empty;
			}

			PrecipitationComponent = GetComponent(typeof(PrecipitationComponent)) as PrecipitationComponent;
			if (PrecipitationComponent == null)
			{
				PrecipitationComponent = Game.GameData.PrecipitationComponent.Empty;
			}

			// AirConditionsComponent has no pass-through properties here, so callers read it
			// through this link itself.
			AirConditionsComponent = GetComponent(typeof(AirConditionsComponent)) as AirConditionsComponent;
			if (AirConditionsComponent == null)
			{
				AirConditionsComponent = Game.GameData.AirConditionsComponent.Empty;
			}
		}
	}
}
