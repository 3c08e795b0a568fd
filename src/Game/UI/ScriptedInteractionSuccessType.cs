namespace Game.UI
{
	/// <summary>
	/// How the stat checks of one scripted interaction step went together: none passed, some
	/// passed, the only one passed, or several passed and none failed.
	/// </summary>
	public enum ScriptedInteractionSuccessType
	{
		Failure,
		PartialSuccess,
		Success,
		CompleteSuccess,
	}
}
