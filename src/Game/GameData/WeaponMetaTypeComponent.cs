/*
 * Holds a named group of weapon types. Parse reads a string-table DisplayName ID and the list of
 * WeaponTypesIDs. UpdateReferences then rebuilds WeaponTypes from those IDs through the data
 * provider, so it must run after Parse. GetDisplayName looks the ID up in the Gui string table,
 * either with or without a gender.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name of a group of weapon types and the types in it.
	/// </summary>
	public class WeaponMetaTypeComponent : GameDataComponent
	{
		private static WeaponMetaTypeComponent s_empty;

		public static WeaponMetaTypeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponMetaTypeComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public List<WeaponTypeGameData> WeaponTypes { get; private set; }
		public List<Guid> WeaponTypesIDs { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A new list is built on every call, so calling UpdateReferences twice does not
			// duplicate entries; with no parsed IDs the list stays empty.
			WeaponTypes = new List<WeaponTypeGameData>();
			if (WeaponTypesIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < WeaponTypesIDs.Count; i++)
				{
					WeaponTypeGameData data = gameDataManager.GetGameDataObject(WeaponTypesIDs[i]) as WeaponTypeGameData;
					if (data != null)
					{
						WeaponTypes.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
			// The empty group has no IDs and no types, so loops over either list do nothing.
			WeaponTypes = new List<WeaponTypeGameData>();
			WeaponTypesIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DisplayName"))
					{
						// ReadAsInt32 returns a nullable, so a JSON null here makes .Value throw
						// instead of storing a number.
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("WeaponTypesIDs"))
					{
						WeaponTypesIDs = GameDataObject.ParseGuidArray(jsonReader);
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
