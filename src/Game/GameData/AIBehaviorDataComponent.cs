/*
 * Reads an AI behavior's settings from one JSON object into properties that only this class can
 * set. It also keeps one lazily built shared instance that is exposed as Empty.
 */
using System;
using Newtonsoft.Json;
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using Onyx;

namespace Game.GameData
{
	public class AIBehaviorDataComponent : GameDataComponent
	{
		#region Properties
		public string DebugName { get; private set; }
		public AIBehaviorType BehaviorType { get; private set; }
		public AIStatePriority Priority { get; private set; }
		public bool CanBeCancelledByUser { get; private set; }
		public bool AllowsQueueing { get; private set; }
		public bool CanBeQueuedIfLowerPriority { get; private set; }
		public CombatBehaviorType InCombatBehavior { get; private set; }
		public bool StopMovementOnEnter { get; private set; }
		
		public AIParamsType AIParamsType { get; private set; }
		#endregion
		
		private static AIBehaviorDataComponent s_empty;
		static public AIBehaviorDataComponent Empty
		{
			get 
			{
				// The instance is built on first access and then reused, so every caller of Empty
				// gets the same object. The base InitEmptyComponent does nothing, so its
				// properties keep their default values.
				if ( s_empty == null )
				{
					s_empty = new AIBehaviorDataComponent();
					s_empty.InitEmptyComponent();
				}
				return s_empty;
			}
		}

		public AIBehaviorDataComponent() : base()
		{
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			// The loop begins with Read. It expects the reader to be on or just before this
			// component's StartObject, and it ends at the first EndObject it meets at this level.
			while ( jsonReader.Read() )
			{
				if ( jsonReader.TokenType == JsonToken.PropertyName )
				{
					string propertyName = jsonReader.Value as string;
					// Property names are matched exactly, with case counting. Any name not listed
					// here falls through to Skip.
					if ( propertyName.Equals("DebugName") )
					{
						DebugName = jsonReader.ReadAsString();
					}
					else if ( propertyName.Equals( "BehaviorType" ) )
					{
						// Enum values are parsed by name. Enum.Parse throws if the text names no
						// member of AIBehaviorType.
						BehaviorType = (AIBehaviorType)Enum.Parse( typeof(AIBehaviorType), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "Priority" ) )
					{
						Priority = (AIStatePriority)Enum.Parse( typeof(AIStatePriority), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "CanBeCancelledByUser" ) )
					{
						// bool.Parse accepts only "true" or "false", in any case. Any other text
						// throws, so the value must come through as that text.
						CanBeCancelledByUser = bool.Parse( jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "AllowsQueueing" ) )
					{
						AllowsQueueing = bool.Parse( jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "CanBeQueuedIfLowerPriority" ) )
					{
						CanBeQueuedIfLowerPriority = bool.Parse( jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "InCombatBehavior" ) )
					{
						InCombatBehavior = (CombatBehaviorType)Enum.Parse( typeof(CombatBehaviorType), jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "StopMovementOnEnter") )
					{
						StopMovementOnEnter = bool.Parse( jsonReader.ReadAsString() );
					}
					else if ( propertyName.Equals( "AIParamsType" ) )
					{
						AIParamsType = (AIParamsType)Enum.Parse( typeof(AIParamsType), jsonReader.ReadAsString() );
					}
					else
					{
						// With the reader on a PropertyName token, Skip moves past that property's
						// whole value, including any nested object or array. This stops a nested
						// EndObject from ending the loop early.
						jsonReader.Skip();
					}
				}
				else if ( jsonReader.TokenType == JsonToken.EndObject )
				{
					break;
				}
			}
		}
	}
}
