/*
 * Holds the option lists that appearances are picked from: a body visual data string, per-subrace
 * appearance entries, male and female hair lists, and two colour lists. Parse fills them from
 * JSON. UpdateReferences then resolves the references inside the subrace entries and hair lists
 * through the provider, so it must run after Parse.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Body, hair lists and colour palettes that NPC and player appearances are picked from.
	/// </summary>
	public class NPCAppearanceOptionsComponent : GameDataComponent
	{
		private static NPCAppearanceOptionsComponent s_empty;

		public static NPCAppearanceOptionsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NPCAppearanceOptionsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public string NudeBodyVisualData { get; private set; }
		public SubraceAppearanceData[] SubraceAppearanceDatas { get; private set; }
		public HairLists MaleHairLists { get; private set; }
		public HairLists FemaleHairLists { get; private set; }
		public List<OEIFormats.OEIColor> MajorColorList { get; private set; }
		public List<OEIFormats.OEIColor> TattooColorList { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Null arrays and hair lists are replaced with empty ones before resolving, so this
			// method never iterates over null. Example: a record whose subrace array was never set
			// gets an empty one, and the loop makes zero passes.
			if (SubraceAppearanceDatas == null)
			{
				SubraceAppearanceDatas = new SubraceAppearanceData[0];
			}
			for (int i = 0; i < SubraceAppearanceDatas.Length; i++)
			{
				SubraceAppearanceDatas[i].UpdateReferences(gameDataManager);
			}

			// The two colour lists are not touched here, so if Parse never saw their keys they
			// keep whatever value they already had.
			if (MaleHairLists == null)
			{
				MaleHairLists = new HairLists();
			}
			MaleHairLists.UpdateReferences(gameDataManager);

			if (FemaleHairLists == null)
			{
				FemaleHairLists = new HairLists();
			}
			FemaleHairLists.UpdateReferences(gameDataManager);
		}

		protected override void InitEmptyComponent()
		{
			SubraceAppearanceDatas = new SubraceAppearanceData[0];
			MaleHairLists = new HairLists();
			FemaleHairLists = new HairLists();
			MajorColorList = new List<OEIFormats.OEIColor>();
			TattooColorList = new List<OEIFormats.OEIColor>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("NudeBodyVisualData"))
					{
						NudeBodyVisualData = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("SubraceAppearanceDatas"))
					{
						SubraceAppearanceDatas = GameDataObject.ParseArray<SubraceAppearanceData>(jsonReader);
					}
					else if (propertyName.Equals("MaleHairLists"))
					{
						// A new HairLists is made before parsing into it, so a repeated key
						// replaces the earlier lists rather than merging with them.
						MaleHairLists = new HairLists();
						GameDataStructure.Parse(jsonReader, MaleHairLists);
					}
					else if (propertyName.Equals("FemaleHairLists"))
					{
						FemaleHairLists = new HairLists();
						GameDataStructure.Parse(jsonReader, FemaleHairLists);
					}
					else if (propertyName.Equals("MajorColorList"))
					{
						// ParseColorArray replaces the whole list.
						MajorColorList = GameDataObject.ParseColorArray(jsonReader);
					}
					else if (propertyName.Equals("TattooColorList"))
					{
						TattooColorList = GameDataObject.ParseColorArray(jsonReader);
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
