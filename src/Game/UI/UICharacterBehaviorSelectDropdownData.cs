namespace Game.UI
{
	/// <summary>
	/// One option of the behaviour drop-down in the AI customizer: a custom AI behaviour. ToString
	/// gives the name that the drop-down shows; the description is shown when it is hovered.
	/// </summary>
	public struct UICharacterBehaviorSelectDropdownData
	{
		public CustomAIBehavior Behavior;
		public string Name;
		public string Desc;

		public UICharacterBehaviorSelectDropdownData(CustomAIBehavior behavior)
		{
			this.Behavior = behavior;
			this.Name = behavior != null ? behavior.Name : string.Empty;
			this.Desc = behavior != null ? behavior.Description : string.Empty;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
