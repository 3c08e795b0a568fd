/*
 * Extends the flowchart behavior data with game-side settings and a reference to a
 * GameDataComponent. OverrideContents copies those settings along with the base contents.
 */
using OEIFormats.FlowCharts;
using OEIFormats.FlowCharts.AI;
using Game.GameData;

namespace Onyx
{
	public class AIBehaviorData : OEIFormats.FlowCharts.AI.AIBehaviorData
	{
		static AIBehaviorData s_empty = new AIBehaviorData();
		static public AIBehaviorData Empty
		{
			get 
			{
				// The first access adds one blank AIStateData node to the shared instance. Later
				// calls see a count of 1 and add nothing more. Every caller shares this object.
				if ( s_empty.Nodes.Count == 0 )
				{
					s_empty.Nodes.Add( new AIStateData() );
				}
				return s_empty;
			}
		}
		
		/// <summary>
		/// New data defaults to being queueable and to not being cancellable by the user.
		/// </summary>
		public AIBehaviorData() : base()
		{
			CanBeCancelledByUser = false;
			AllowsQueueing = true;
			CanBeQueuedIfLowerPriority = true;
		}
				
		public GameDataComponent Component;
		
		public string DebugName { get; set; }
		public int Priority { get; set; }
		public bool CanBeCancelledByUser { get; set; }
		public bool AllowsQueueing { get; set; }
		public bool CanBeQueuedIfLowerPriority { get; set; }
		public bool StopMovementOnEnter { get; set; }
		
		public override void OverrideContents(OEIFormats.FlowCharts.AI.AIBehaviorData aiBehaviorData)
		{
			base.OverrideContents(aiBehaviorData);	
			
			AIBehaviorData behaviorData = aiBehaviorData as AIBehaviorData;
			// The extra fields are copied only when the source is this subclass. Otherwise they
			// keep their current values.
			if ( behaviorData != null )
			{
				Component = behaviorData.Component;
				DebugName = behaviorData.DebugName;
				Priority = behaviorData.Priority;
				CanBeCancelledByUser = behaviorData.CanBeCancelledByUser;
				AllowsQueueing = behaviorData.AllowsQueueing;
				CanBeQueuedIfLowerPriority = behaviorData.CanBeQueuedIfLowerPriority;
				StopMovementOnEnter = behaviorData.StopMovementOnEnter;
			}
		}
			
		public override string ToString()
		{
			if ( !string.IsNullOrEmpty( DebugName ) )
				return DebugName;
			return base.ToString();
		}
	}
}
