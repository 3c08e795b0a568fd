/*
 * Holds how much ammunition an upgrade uses per shot, read from JSON, with a shared Empty instance
 * for records that lack it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How much ammunition a cannon uses a shot.
	/// </summary>
	public class ShipUpgradeCannonComponent : GameDataComponent
	{
		private static ShipUpgradeCannonComponent s_empty;

		/// <summary>
		/// Built on the first read and reused; this class does not override InitEmptyComponent, so
		/// the inherited one runs here.
		/// </summary>
		public static ShipUpgradeCannonComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipUpgradeCannonComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int AmmoConsumption { get; private set; }

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("AmmoConsumption"))
					{
						// A null or non-integer value throws instead of leaving the earlier amount
						// in place.
						AmmoConsumption = jsonReader.ReadAsInt32().Value;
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
