namespace Game
{
	/// <summary>
	/// A waypoint placed for a cutscene: where an actor appears or walks to.
	/// </summary>
	public class CutsceneWaypoint : Waypoint
	{
	}
}
