/*
 * Holds the attack a weapon makes. Parse reads the AttackID guid from the JSON object, and
 * UpdateReferences later turns that ID into the Attack object through the data provider, so Parse
 * has to run first. The shared Empty instance is given AttackBaseGameData.Empty as its attack.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The attack a weapon makes.
	/// </summary>
	public class WeaponComponent : GameDataComponent
	{
		private static WeaponComponent s_empty;

		public static WeaponComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public AttackBaseGameData Attack { get; private set; }
		public Guid AttackID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// The as cast also gives null when the object found is of another type, so in either
			// case Attack becomes AttackBaseGameData.Empty rather than null.
			Attack = gameDataManager.GetGameDataObject(AttackID) as AttackBaseGameData;
			if (Attack == null)
			{
				Attack = AttackBaseGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			Attack = AttackBaseGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AttackID"))
					{
						AttackID = new Guid(jsonReader.ReadAsString());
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
