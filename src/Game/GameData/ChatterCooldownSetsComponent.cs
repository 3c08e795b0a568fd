/*
 * Parses a list of chatter cooldown sets. Each set is a named group with a cap on simultaneous
 * voice-over and its own array of ChatterCooldownSettings. The component reads only CooldownSets
 * and discards every other key. GameDataObject.ParseArray turns each array element into a
 * ChatterCooldownSet, whose own loop reads DisplayName, MaxSimultaneousVOInGroup and
 * ChatterEvents.
 */
using UnityEngine;
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class ChatterCooldownSetsComponent : GameDataComponent
	{
		private static ChatterCooldownSetsComponent s_empty;
		public static ChatterCooldownSetsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChatterCooldownSetsComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}
	
		/// <summary>
		/// Assigned only when the JSON has a CooldownSets key.
		/// </summary>
		public ChatterCooldownSet[] CooldownSets { get; set; }
		
		public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					
					if(propertyName.Equals("CooldownSets")){	CooldownSets = GameDataObject.ParseArray<ChatterCooldownSet>(jsonReader);}		
					else {	JsonUtilities.DiscardNextBlock(jsonReader);}
				}
				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					return;
				}
			}
		}

    }

    public class ChatterCooldownSet : GameDataStructure
    {
        public ChatterCooldownSet() : base()
        { }

        /// <summary>
        /// A plain string taken straight from the JSON, not a string-table id like the int
        /// DisplayName values elsewhere.
        /// </summary>
        public string DisplayName { get; private set; }
        /// <summary>
        /// Stays 0 if the key is absent.
        /// </summary>
        public int MaxSimultaneousVOInGroup { get; private set; }
        public ChatterCooldownSettings[] ChatterEvents { get; set; }

        #region GameDataObject Overrides
        /// <summary>
        /// Stops at the first EndObject at this level. ChatterEvents must therefore be fully
        /// consumed by ParseArray before the loop resumes, or the set would end early.
        /// </summary>
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    if (propertyName.Equals("DisplayName")) { DisplayName = jsonReader.ReadAsString(); }
                    else if (propertyName.Equals("MaxSimultaneousVOInGroup")) { MaxSimultaneousVOInGroup = jsonReader.ReadAsInt32().Value; }
                    else if (propertyName.Equals("ChatterEvents")) { ChatterEvents = GameDataObject.ParseArray<ChatterCooldownSettings>(jsonReader); }
                    else { JsonUtilities.DiscardNextBlock(jsonReader); }
                }
                else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
                {
                    return;
                }
            }
        }
        #endregion
    }

}
