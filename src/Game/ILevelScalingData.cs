namespace Game
{
	/// <summary>
	/// The level steps a scaled value grows by: one step every LevelIncrement levels past
	/// BaseLevel, up to MaxLevel.
	/// </summary>
	public interface ILevelScalingData
	{
		int BaseLevel { get; }
		int LevelIncrement { get; }
		int MaxLevel { get; }
		bool IsEmpty { get; }
	}
}
