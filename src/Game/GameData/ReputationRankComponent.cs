/*
 * Holds one reputation rank's kind, its rank number and the positive and negative values at which
 * it starts, all read from JSON. All four are plain values, so there are no references to resolve,
 * and Empty leaves them at their defaults: RankType.Default and zeros.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A reputation rank: its type, rank and the values at which it starts.
	/// </summary>
	public class ReputationRankComponent : GameDataComponent
	{
		private static ReputationRankComponent s_empty;

		public static ReputationRankComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ReputationRankComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public RankType RankType { get; private set; }
		public int Rank { get; private set; }
		public int PositiveValue { get; private set; }
		public int NegativeValue { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("RankType"))
					{
						// The string must name a RankType member exactly; for example, "Mixed"
						// gives RankType.Mixed, and any other string throws.
						RankType = (RankType)Enum.Parse(typeof(RankType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Rank"))
					{
						Rank = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("PositiveValue"))
					{
						// The two values are read independently as whole numbers; nothing here
						// checks them against each other or against Rank.
						PositiveValue = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("NegativeValue"))
					{
						NegativeValue = jsonReader.ReadAsInt32().Value;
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
