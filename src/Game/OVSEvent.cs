namespace Game
{
	/// <summary>
	/// The events that move an object's visual state on (see OVS).
	/// </summary>
	public enum OVSEvent
	{
		OnUse,
		OnDamaged,
		OnDestroyed,
		OnScripted,
	}
}
