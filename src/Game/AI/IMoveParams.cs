namespace Game.AI
{
	/// <summary>
	/// Params of a behaviour that walks or runs somewhere: how to move and how to know arrival.
	/// </summary>
	public interface IMoveParams
	{
		GameData.MovementType GetMovementType();

		/// <summary>
		/// Arrival also needs a line of sight to the destination.
		/// </summary>
		bool GetRequiresLOS();

		bool GetShowDestinationCircle();

		/// <summary>
		/// The script that ordered the move waits to hear that it ended.
		/// </summary>
		bool HasScriptCallback();
	}
}
