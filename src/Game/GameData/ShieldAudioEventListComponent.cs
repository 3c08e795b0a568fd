/*
 * Holds three sound event names for a shield, for switching, equipping and holstering, read as
 * plain strings; nothing is resolved against other records.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Sound event names of a shield.
	/// </summary>
	public class ShieldAudioEventListComponent : GameDataComponent
	{
		private static ShieldAudioEventListComponent s_empty;

		public static ShieldAudioEventListComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShieldAudioEventListComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string SwitchAudioEvent { get; private set; }
		public string EquipAudioEvent { get; private set; }
		public string HolsterAudioEvent { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("SwitchAudioEvent"))
					{
						// ReadAsString stores the text as given, including a JSON null;
						// ShieldAudioEventListGameData reads these names through its pass-through
						// properties.
						SwitchAudioEvent = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("EquipAudioEvent"))
					{
						EquipAudioEvent = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("HolsterAudioEvent"))
					{
						HolsterAudioEvent = jsonReader.ReadAsString();
					}
					else
					{
						// Unknown keys are skipped whole; a key that appears twice keeps the later
						// value.
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// The loop returns at EndObject, leaving the reader on the closing token of
					// this component.
					return;
				}
			}
		}
	}
}
