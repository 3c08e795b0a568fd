namespace Game
{
	/// <summary>
	/// The sounds of scripted interactions; each plays the audio event of the same name.
	/// </summary>
	public enum ScriptedInteractionAudioEventType
	{
		ItemsRewarded,
	}
}
