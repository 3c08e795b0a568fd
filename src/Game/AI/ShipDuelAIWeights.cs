/*
 * Reads a fixed set of ten float weights from one JSON object into properties that only this class
 * can set. The reader walks the object token by token and matches each property name against the
 * known weights. Any other property has its value skipped. Parsing stops when the object closes,
 * so the reader is left just past it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// How much a ship duel AI values each outcome when it weighs a move; a captain's weights multiply the global ones.
	/// </summary>
	public class ShipDuelAIWeights : GameDataStructure
	{
		/// <summary>
		/// Nothing is set here, so every weight starts at zero and a weight missing from the data
		/// stays 0.
		/// </summary>
		public ShipDuelAIWeights()
		{
		}

		public float OpponentDeathWeight { get; private set; }
		public float OpponentHullDamageWeight { get; private set; }
		public float OpponentSailDamageWeight { get; private set; }
		public float SelfDeathWeight { get; private set; }
		public float SelfHullDamageWeight { get; private set; }
		public float SelfSailDamageWeight { get; private set; }
		public float SelfEventWeight { get; private set; }
		public float RetreatSkew { get; private set; }
		public float RetreatWeight { get; private set; }
		public float BoardingWeight { get; private set; }

		/// <summary>
		/// Expects the reader to be inside the object already. Unknown values are discarded whole,
		/// so the first EndObject seen is the object's own.
		/// </summary>
		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("OpponentDeathWeight"))
					{
						// ReadAsDecimal returns a nullable decimal, so .Value throws when the
						// value is null. The decimal is then narrowed to float.
						OpponentDeathWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("OpponentHullDamageWeight"))
					{
						OpponentHullDamageWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("OpponentSailDamageWeight"))
					{
						OpponentSailDamageWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SelfDeathWeight"))
					{
						SelfDeathWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SelfHullDamageWeight"))
					{
						SelfHullDamageWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SelfSailDamageWeight"))
					{
						SelfSailDamageWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("SelfEventWeight"))
					{
						SelfEventWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("RetreatSkew"))
					{
						RetreatSkew = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("RetreatWeight"))
					{
						RetreatWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("BoardingWeight"))
					{
						BoardingWeight = (float)jsonReader.ReadAsDecimal().Value;
					}
					else
					{
						// Skipping the unknown value here makes the next Read land on the
						// following property name or on the end of the object.
						JsonUtilities.DiscardNextBlock(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					// Returning at the object's end leaves the tokens after it for the caller.
					return;
				}
			}
		}
	}
}
