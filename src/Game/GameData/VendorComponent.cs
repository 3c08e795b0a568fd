using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// How a vendor shows in the store window: its portrait, its store icon and the line shown on
	/// items it keeps locked.
	/// </summary>
	public class VendorComponent : GameDataComponent
	{
		private static VendorComponent s_empty;

		public static VendorComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VendorComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string PortraitPath { get; private set; }
		public string StoreIconPath { get; private set; }
		public int LockedDescription { get; private set; }
		public StringTableType LockedDescriptionStringTable { get { return StringTableType.Gui; } }
		public string GetLockedDescription() { return StringTableManager.GetText(LockedDescriptionStringTable, LockedDescription); }

		protected override void InitEmptyComponent()
		{
			LockedDescription = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			// Values the data leaves out read as the empty record's.
			InitEmptyComponent();
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("PortraitPath"))
					{
						PortraitPath = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("StoreIconPath"))
					{
						StoreIconPath = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("LockedDescription"))
					{
						LockedDescription = jsonReader.ReadAsInt32().Value;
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
