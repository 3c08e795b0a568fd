namespace Game
{
	/// <summary>
	/// Which sounds fade out with a screen fade: none, only the music, only the effects, or both.
	/// </summary>
	public enum AudioFadeMode
	{
		None,
		Music,
		Fx,
		MusicAndFx,
	}
}
