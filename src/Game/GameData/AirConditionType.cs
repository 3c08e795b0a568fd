namespace Game.GameData
{
	/// <summary>
	/// What hangs in the air: nothing, fog or dust.
	/// </summary>
	public enum AirConditionType
	{
		None,
		Fog,
		Dust,
	}
}
