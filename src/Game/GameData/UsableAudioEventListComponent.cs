/*
 * Holds the name of the sound event a usable object plays and a bank unload delay, both read from
 * JSON by Parse. Empty is a shared instance that is created on first read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The sound an object plays when used, and how long its bank stays loaded after it goes.
	/// </summary>
	public class UsableAudioEventListComponent : GameDataComponent
	{
		private static UsableAudioEventListComponent s_empty;

		public static UsableAudioEventListComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new UsableAudioEventListComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string UsedAudioEvent { get; private set; }
		public float UnloadBankDelay { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("UsedAudioEvent"))
					{
						UsedAudioEvent = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("UnloadBankDelay"))
					{
						// The value is read as a decimal and narrowed to float, so 0.1 becomes the
						// nearest float. A JSON null makes .Value throw InvalidOperationException.
						// An absent property leaves 0 on a new instance.
						UnloadBankDelay = (float)jsonReader.ReadAsDecimal().Value;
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
