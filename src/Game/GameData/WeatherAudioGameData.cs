/*
 * Adds only a link to its WeatherAudioComponent, which is set in AssignComponentLinks. That
 * component keeps no parsed values, so this object carries no weather audio settings of its own.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class WeatherAudioGameData : GameDataObject
	{
		private static WeatherAudioGameData s_empty;

		public static WeatherAudioGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeatherAudioGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeatherAudioComponent WeatherAudioComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			WeatherAudioComponent = GetComponent(typeof(WeatherAudioComponent)) as WeatherAudioComponent;
			if (WeatherAudioComponent == null)
			{
				WeatherAudioComponent = Game.GameData.WeatherAudioComponent.Empty;
			}
		}
	}
}
