/*
 * Ties a paladin subclass to its order. Parse stores the order's GUID, and UpdateReferences later
 * resolves it through the game data provider into a PaladinOrderGameData, falling back to
 * PaladinOrderGameData.Empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The order of a paladin subclass.
	/// </summary>
	public class PaladinSubClassComponent : GameDataComponent
	{
		private static PaladinSubClassComponent s_empty;

		public static PaladinSubClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinSubClassComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// On parsed instances this is null between Parse and UpdateReferences; only Empty sets it
		/// up front.
		/// </summary>
		public PaladinOrderGameData PaladinOrder { get; private set; }
		public Guid PaladinOrderID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Needs Parse to have set PaladinOrderID first; an ID absent from the JSON stays
			// Guid.Empty.
			PaladinOrder = gameDataManager.GetGameDataObject(PaladinOrderID) as PaladinOrderGameData;
			if (PaladinOrder == null)
			{
				PaladinOrder = PaladinOrderGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			PaladinOrder = PaladinOrderGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("PaladinOrderID"))
					{
						// A null or malformed GUID string makes the Guid constructor throw.
						PaladinOrderID = new Guid(jsonReader.ReadAsString());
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
