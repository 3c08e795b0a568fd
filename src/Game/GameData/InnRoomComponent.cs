/*
 * Describes an inn room: its GUI name ID, cost, image name, visibility condition and a rest bonus
 * affliction. Parse stores the bonus only as a Guid, and UpdateReferences must run afterwards to
 * turn that Guid into RestBonus through the data provider. Until then RestBonus is null on a
 * freshly constructed instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;
using OEIFormats.FlowCharts;

namespace Game.GameData
{
	/// <summary>
	/// Cost, image, rest bonus and visibility condition of an inn room.
	/// </summary>
	public class InnRoomComponent : GameDataComponent
	{
		private static InnRoomComponent s_empty;

		public static InnRoomComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InnRoomComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public AfflictionGameData RestBonus { get; private set; }
		public Guid RestBonusID { get; private set; }
		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		public string GetDisplayName() { return StringTableManager.GetText(DisplayNameStringTable, DisplayName); }
		public string GetDisplayName(Gender gender) { return StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender); }
		public int Cost { get; private set; }
		public string DisplayImage { get; private set; }
		public ConditionalExpression VisibilityRequirements { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// The as cast yields null when the lookup finds nothing or finds another kind of
			// object; both cases fall back to AfflictionGameData.Empty, so readers never get null
			// after this runs.
			RestBonus = gameDataManager.GetGameDataObject(RestBonusID) as AfflictionGameData;
			if (RestBonus == null)
			{
				RestBonus = AfflictionGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			RestBonus = AfflictionGameData.Empty;
			DisplayName = -1;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("RestBonusID"))
					{
						// new Guid throws FormatException for malformed text and
						// ArgumentNullException for a JSON null.
						RestBonusID = new Guid(jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("DisplayName"))
					{
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("Cost"))
					{
						Cost = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("DisplayImage"))
					{
						DisplayImage = jsonReader.ReadAsString();
					}
					else if (propertyName.Equals("VisibilityRequirements"))
					{
						// ParseConditional parses the condition in place; when the property is
						// absent, VisibilityRequirements stays null.
						VisibilityRequirements = GameDataObject.ParseConditional(jsonReader);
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
