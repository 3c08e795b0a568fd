/*
 * Reads a single ChatterEvent stored under the Overrides key, so a record can carry one event
 * definition instead of an array. Other keys are discarded.
 */
using UnityEngine;
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class ChatterEventOverridesComponent : GameDataComponent
	{
		private static ChatterEventOverridesComponent s_empty;
		public static ChatterEventOverridesComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChatterEventOverridesComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}
	
		public ChatterEvent Overrides { get; set; }
		
		public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					
					// A fresh ChatterEvent is created before parsing. A repeated Overrides key
					// therefore replaces the earlier one rather than merging into it.
					if(propertyName.Equals("Overrides")){	Overrides = new ChatterEvent(); GameDataStructure.Parse(jsonReader, Overrides);}		
					else {	JsonUtilities.DiscardNextBlock(jsonReader);}
				}
				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					return;
				}
			}
		}

    }
}
