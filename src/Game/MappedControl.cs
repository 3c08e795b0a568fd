namespace Game
{
	/// <summary>
	/// The game's actions that keys are bound to. The value indexes ControlMapping.Controls.
	/// </summary>
	public enum MappedControl
	{
		SELECT,
		INTERACT,
		MULTISELECT,
		MULTISELECT_NEGATIVE,
		CLOSE_WINDOW,
		NEXT_TAB,
		CONV_CONTINUE,
		ShowModifierKeys,
		Count,
	}
}
