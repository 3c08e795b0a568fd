namespace Game
{
	/// <summary>
	/// A side of a ship duel. Player and Opponent are 0 and 1, which ShipDuelState uses to
	/// alternate turns and the manager to index per-side arrays; Actor and NonActor stand for the
	/// ship whose turn it is and the other one, and are flattened before use.
	/// </summary>
	public enum ShipDuelParticipant
	{
		Player = 0,
		Opponent = 1,
		Actor = 2,
		NonActor = 3,
	}
}
