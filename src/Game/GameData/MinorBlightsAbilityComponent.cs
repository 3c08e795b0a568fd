/*
 * Lists the weapon items a minor blights ability can summon. Parse keeps their IDs, and
 * UpdateReferences turns them into EquippableGameData objects through the provider, which is the
 * first point at which WeaponPrefabs holds any items.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The weapons a minor blights ability can summon.
	/// </summary>
	public class MinorBlightsAbilityComponent : GameDataComponent
	{
		private static MinorBlightsAbilityComponent s_empty;

		public static MinorBlightsAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MinorBlightsAbilityComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public List<EquippableGameData> WeaponPrefabs { get; private set; }
		public List<Guid> WeaponPrefabsIDs { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Rebuilt fresh on each call. Example: IDs [A, B, A], where B is not an equippable,
			// give [A, A], because unresolved IDs are skipped and duplicates are kept.
			WeaponPrefabs = new List<EquippableGameData>();
			if (WeaponPrefabsIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < WeaponPrefabsIDs.Count; i++)
				{
					EquippableGameData data = gameDataManager.GetGameDataObject(WeaponPrefabsIDs[i]) as EquippableGameData;
					if (data != null)
					{
						WeaponPrefabs.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			// Empty's lists are set to empty ones instead of being left null.
			WeaponPrefabs = new List<EquippableGameData>();
			WeaponPrefabsIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("WeaponPrefabsIDs"))
					{
						// ParseGuidArray replaces the whole list, so if the key appeared twice
						// only the last array would remain.
						WeaponPrefabsIDs = GameDataObject.ParseGuidArray(jsonReader);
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
