namespace Game.GameData
{
	/// <summary>
	/// How strong a weather condition is. Inactive to Extreme index the per-strength preset tables
	/// of the global settings (whose rows run None, Light, Moderate, Heavy, Extreme); Custom takes
	/// the strength given with the condition.
	/// </summary>
	public enum WeatherStrengthType
	{
		Inactive,
		Light,
		Moderate,
		Heavy,
		Extreme,
		Custom,
	}
}
