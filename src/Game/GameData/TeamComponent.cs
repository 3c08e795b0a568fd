/*
 * Parses a team's display name string ID and its TeamType from JSON. Empty is a shared instance
 * built on first use with the name ID set to -1.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Name of a team and how it stands toward the player.
	/// </summary>
	public class TeamComponent : GameDataComponent
	{
		private static TeamComponent s_empty;

		public static TeamComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeamComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; }
		public StringTableType DisplayNameStringTable { get { return StringTableType.Gui; } }
		/// <summary>
		/// Left at default(TeamType) when Empty is built or when the JSON omits it, because
		/// InitEmptyComponent does not set it.
		/// </summary>
		public TeamType TeamType { get; private set; }

		protected override void InitEmptyComponent()
		{
			DisplayName = -1;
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
						DisplayName = jsonReader.ReadAsInt32().Value;
					}
					else if (propertyName.Equals("TeamType"))
					{
						TeamType = (TeamType)Enum.Parse(typeof(TeamType), jsonReader.ReadAsString());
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
