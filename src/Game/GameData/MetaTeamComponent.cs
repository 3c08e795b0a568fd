/*
 * Lists the teams of a meta team. Parse stores only their IDs, and UpdateReferences later resolves
 * those IDs into TeamGameData objects through the game data provider, so TeamList holds teams only
 * after that second step.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The teams in a meta team.
	/// </summary>
	public class MetaTeamComponent : GameDataComponent
	{
		private static MetaTeamComponent s_empty;

		public static MetaTeamComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MetaTeamComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public List<TeamGameData> TeamList { get; private set; }
		public List<Guid> TeamListIDs { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// A new list is made on each call, so calling again rebuilds it from the IDs rather
			// than adding to earlier results. Order follows the IDs, and a repeated ID gives the
			// same team twice.
			TeamList = new List<TeamGameData>();
			if (TeamListIDs != null)
			{
				// An ID that does not resolve to this type is left out of the list.
				for (int i = 0; i < TeamListIDs.Count; i++)
				{
					TeamGameData data = gameDataManager.GetGameDataObject(TeamListIDs[i]) as TeamGameData;
					if (data != null)
					{
						TeamList.Add(data);
					}
				}
			}
		}

		protected override void InitEmptyComponent()
		{
			// Empty gets both lists set, so reading either of them never gives null.
			TeamList = new List<TeamGameData>();
			TeamListIDs = new List<Guid>();
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("TeamListIDs"))
					{
						TeamListIDs = GameDataObject.ParseGuidArray(jsonReader);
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
