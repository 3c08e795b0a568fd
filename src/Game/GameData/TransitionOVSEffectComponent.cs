/*
 * Names, by GUID, the visual state a transition effect targets. Parse reads StateNameID, and
 * UpdateReferences then resolves it to a VisualStateNameGameData through the game data provider.
 * Empty and any failed lookup both use VisualStateNameGameData.Empty, so StateName is not null
 * once either has run.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The visual state a status effect moves its target to.
	/// </summary>
	public class TransitionOVSEffectComponent : GameDataComponent
	{
		private static TransitionOVSEffectComponent s_empty;

		public static TransitionOVSEffectComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TransitionOVSEffectComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public VisualStateNameGameData StateName { get; private set; }
		public Guid StateNameID { get; private set; }

		public override void UpdateReferences(IGameDataProvider gameDataManager)
		{
			// Must follow Parse, since it looks up whatever StateNameID holds at the time of the
			// call.
			StateName = gameDataManager.GetGameDataObject(StateNameID) as VisualStateNameGameData;
			if (StateName == null)
			{
				StateName = VisualStateNameGameData.Empty;
			}
		}

		protected override void InitEmptyComponent()
		{
			StateName = VisualStateNameGameData.Empty;
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("StateNameID"))
					{
						StateNameID = new Guid(jsonReader.ReadAsString());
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
