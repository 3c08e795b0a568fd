/*
 * Parses per-event chatter rules. ChatterEventComponent reads a ChatterEvents array. Each
 * ChatterEvent records a type, a priority, a cooldown, interrupt and queue behaviour, a maximum
 * wait and a line prefix. ChatterEventOverridesComponent also reuses ChatterEvent on its own. Both
 * loops skip unknown keys together with their values and return at the first EndObject at their
 * own level.
 */
using UnityEngine;
using System;
using Onyx;
using Newtonsoft.Json;

namespace Game.GameData
{
	public class ChatterEventComponent : GameDataComponent
	{
		private static ChatterEventComponent s_empty;
		public static ChatterEventComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChatterEventComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}
	
		/// <summary>
		/// Assigned only when the JSON has a ChatterEvents key.
		/// </summary>
		public ChatterEvent[] ChatterEvents { get; set; }
		
		public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					
					if(propertyName.Equals("ChatterEvents")){	ChatterEvents = GameDataObject.ParseArray<ChatterEvent>(jsonReader);}		
					else {	JsonUtilities.DiscardNextBlock(jsonReader);}
				}
				else if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.EndObject)
				{
					return;
				}
			}
		}

    }

    public class ChatterEvent : GameDataStructure
    {
        public ChatterEvent() : base()
        { }

        /// <summary>
        /// Fields missing from an entry keep their defaults: 0 for the floats, the zero value for
        /// each enum, and null for ChatterPrefix.
        /// </summary>
        public ChatterEventType EventType { get; private set; }
        public float Priority { get; private set; }
        public float Cooldown { get; private set; }
        public InterruptType OnInterrupt { get; private set; }
        public ChatterLevel InterruptionLevel { get; private set; }
        public QueueType OnQueued { get; private set; }
        public float MaxWaitTime { get; private set; }
        public string ChatterPrefix { get; private set; }

        #region GameDataObject Overrides
        public override void Parse(Newtonsoft.Json.JsonTextReader jsonReader)
        {
            while (jsonReader.Read())
            {
                if (jsonReader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = jsonReader.Value as string;

                    // Every enum field runs Enum.Parse on the raw string. That call is
                    // case-sensitive and throws for an unknown name or a JSON null, which aborts
                    // the whole parse. Numeric fields go through decimal and are narrowed to
                    // float, so a Cooldown of 2.5 becomes 2.5f.
                    if (propertyName.Equals("EventType")) { EventType = (ChatterEventType)Enum.Parse(typeof(ChatterEventType), jsonReader.ReadAsString()); }
                    else if (propertyName.Equals("Priority")) { Priority = (float)jsonReader.ReadAsDecimal().Value; }
                    else if (propertyName.Equals("Cooldown")) { Cooldown = (float)jsonReader.ReadAsDecimal().Value; }
                    else if (propertyName.Equals("OnInterrupt")) { OnInterrupt = (InterruptType)Enum.Parse(typeof(InterruptType), jsonReader.ReadAsString()); }
                    else if (propertyName.Equals("InterruptionLevel")) { InterruptionLevel = (ChatterLevel)Enum.Parse(typeof(ChatterLevel), jsonReader.ReadAsString()); }
                    else if (propertyName.Equals("OnQueued")) { OnQueued = (QueueType)Enum.Parse(typeof(QueueType), jsonReader.ReadAsString()); }
                    else if (propertyName.Equals("MaxWaitTime")) { MaxWaitTime = (float)jsonReader.ReadAsDecimal().Value; }
                    else if (propertyName.Equals("ChatterPrefix")) { ChatterPrefix = jsonReader.ReadAsString(); }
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
