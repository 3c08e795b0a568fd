/*
 * Parses the name of one audio parameter from JSON, keeping only SlogZoneParam and discarding
 * other properties; the shared Empty serves records without this component.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Audio parameters that status effects drive.
	/// </summary>
	public class StatusEffectsAudioComponent : GameDataComponent
	{
		private static StatusEffectsAudioComponent s_empty;

		/// <summary>
		/// Created once on first use, then returned as the same instance; its SlogZoneParam stays
		/// null.
		/// </summary>
		public static StatusEffectsAudioComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectsAudioComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string SlogZoneParam { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SlogZoneParam"))
					{
						// Replaced by any later SlogZoneParam property in the same object.
						SlogZoneParam = jsonReader.ReadAsString();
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
