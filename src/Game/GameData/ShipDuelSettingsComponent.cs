/*
 * Holds the duel timing delays, retreat distance and global AI weights read from JSON, with an
 * Empty instance for records that lack this component. Parse fills the values. UpdateReferences
 * then makes sure the AI weights object exists and passes the provider on to it so it can resolve
 * its own references.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Timing, retreat distance and AI weights of ship duels.
	/// </summary>
	public class ShipDuelSettingsComponent : GameDataComponent
	{
		private static ShipDuelSettingsComponent s_empty;

		public static ShipDuelSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipDuelSettingsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public float CannonInstanceDelay { get; private set; }
		public float CannonResultDelay { get; private set; }
		public float RetreatDistance { get; private set; }
		public Game.AI.ShipDuelAIWeights GlobalAIWeights { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// If the JSON had no GlobalAIWeights, default weights are made here so the call below
			// never runs on null.
			if (GlobalAIWeights == null)
			{
				GlobalAIWeights = new Game.AI.ShipDuelAIWeights();
			}
			GlobalAIWeights.UpdateReferences(gameDataManager);
		}

		/// <summary>
		/// The Empty component also gets default weights, so readers of GlobalAIWeights do not get
		/// null from it.
		/// </summary>
		protected override void InitEmptyComponent()
		{
			GlobalAIWeights = new Game.AI.ShipDuelAIWeights();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("CannonInstanceDelay"))
					{
						// JSON numbers are read as decimal and narrowed to float; a null value
						// throws.
						CannonInstanceDelay = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("CannonResultDelay"))
					{
						CannonResultDelay = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("RetreatDistance"))
					{
						RetreatDistance = (float)jsonReader.ReadAsDecimal().Value;
					}
					else if (propertyName.Equals("GlobalAIWeights"))
					{
						// Each GlobalAIWeights key starts from a new object, so a repeated key
						// replaces the earlier weights rather than merging with them.
						GlobalAIWeights = new Game.AI.ShipDuelAIWeights();
						GameDataStructure.Parse(jsonReader, GlobalAIWeights);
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
