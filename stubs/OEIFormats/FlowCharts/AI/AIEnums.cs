// Stand-in for the maker's data-format library (OEIFormats.FlowCharts.AI): the enums that AI
// behaviour data names by string.
namespace OEIFormats.FlowCharts.AI
{
	/// <summary>Node IDs reserved in every AI behaviour flowchart.</summary>
	public enum SpecialNodeIDs
	{
		RootState = 0,
		GlobalState = 1,
	}

	/// <summary>Priority of a behaviour; a higher value wins.</summary>
	public enum AIStatePriority
	{
		Lowest = 0,
		Low = 1,
		Normal = 2,
		High = 3,
		Highest = 4,
	}

	/// <summary>Which kind of parameters a behaviour takes.</summary>
	public enum AIParamsType
	{
		None = 0,
		Action,
		Cower,
		Dialogue,
		Emerge,
		Flee,
		FleeCombat,
		FollowSchedule,
		Grabbed,
		Investigate,
		Jump,
		Move,
		Pathing,
		PreparingToAct,
		PushedBack,
		StatusEffectInstance,
		Terrified,
		Timer,
		UsableWithPartyMarkers,
		UseObject,
		WaitDuration,
		WaitForClearPath,
		Patrol,
	}
}
