/*
 * Reads a single integer, Value, from JSON and skips any other property. Unlike the other
 * components, Parse does not reset anything first, and this class has no InitEmptyComponent
 * override. So when the property is absent, Value stays at 0, and the shared Empty also reads 0.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The number of an animation variation of a changed form, as the animator knows it.
	/// </summary>
	public class FormVariationComponent : GameDataComponent
	{
		private static FormVariationComponent s_empty;

		public static FormVariationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new FormVariationComponent();
					// Calls the base class's InitEmptyComponent, since this class does not
					// override it.
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int Value { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("Value"))
					{
						// ReadAsInt32 returns a nullable int, and .Value throws
						// InvalidOperationException when the JSON value is null.
						Value = jsonReader.ReadAsInt32().Value;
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
