/*
 * Parses one visual effect entry from JSON: the event it belongs to, the effect name, how and
 * where it attaches, the mesh type and whether it loops; other properties are discarded and Parse
 * returns at the object's closing brace.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A visual effect a status effect plays at one of its events, and where it attaches.
	/// </summary>
	public class StatusEffectVisualEffect : GameDataStructure
	{
		/// <summary>
		/// Nothing is preset, so missing properties leave VisualEffect null, Loop false and each
		/// enum at its zero value.
		/// </summary>
		public StatusEffectVisualEffect()
		{
		}

		public StatusEffectVisualEffectEvent Event { get; private set; }
		public string VisualEffect { get; private set; }
		public EffectAttachType AttachPoint { get; private set; }
		public EffectAttachMode AttachMode { get; private set; }
		public EffectMeshType MeshType { get; private set; }
		public bool Loop { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Event"))
					{
						// Each enum name must match a member exactly, since Enum.Parse is
						// case-sensitive here and throws otherwise.
						Event = (StatusEffectVisualEffectEvent)Enum.Parse(typeof(StatusEffectVisualEffectEvent), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("VisualEffect"))
					{
						VisualEffect = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("AttachPoint"))
					{
						AttachPoint = (EffectAttachType)Enum.Parse(typeof(EffectAttachType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AttachMode"))
					{
						AttachMode = (EffectAttachMode)Enum.Parse(typeof(EffectAttachMode), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("MeshType"))
					{
						MeshType = (EffectMeshType)Enum.Parse(typeof(EffectMeshType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Loop"))
					{
						// A null value throws through Value instead of defaulting to false.
						Loop = jsonReader.ReadAsBoolean().Value;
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
