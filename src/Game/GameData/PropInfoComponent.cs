/*
 * Names the items held in the primary and secondary hand. Parse stores each as a GUID, and
 * UpdateReferences resolves the two through the game data provider into ItemGameData, each falling
 * back to ItemGameData.Empty on its own.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The props a character holds in each hand during an animation.
	/// </summary>
	public class PropInfoComponent : GameDataComponent
	{
		private static PropInfoComponent s_empty;

		public static PropInfoComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PropInfoComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// On parsed instances both props are null until UpdateReferences runs; Empty sets them up
		/// front.
		/// </summary>
		public ItemGameData PrimaryProp { get; private set; }
		public Guid PrimaryPropID { get; private set; }
		public ItemGameData SecondaryProp { get; private set; }
		public Guid SecondaryPropID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			PrimaryProp = gameDataManager.GetGameDataObject(PrimaryPropID) as ItemGameData;
			if (PrimaryProp == null)
			{
				PrimaryProp = ItemGameData.Empty;
			}

			// Resolved independently, so a missing primary prop does not affect the secondary one.
			SecondaryProp = gameDataManager.GetGameDataObject(SecondaryPropID) as ItemGameData;
			if (SecondaryProp == null)
			{
				SecondaryProp = ItemGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			PrimaryProp = ItemGameData.Empty;
			SecondaryProp = ItemGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("PrimaryPropID"))
					{
						// An absent property leaves Guid.Empty; a null or malformed string makes
						// the Guid constructor throw.
						PrimaryPropID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("SecondaryPropID"))
					{
						SecondaryPropID = new Guid(jsonReader.ReadAsString());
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
