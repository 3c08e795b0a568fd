namespace Game
{
	/// <summary>
	/// Names one turn of a ship duel: whose turn, the round, and how many turns that ship had
	/// already taken in the round.
	/// </summary>
	public struct ShipDuelTurnKey
	{
		public ShipDuelParticipant Participant;
		public int Round;
		public int Turn;

		public ShipDuelTurnKey(ShipDuelParticipant participant, int round, int turn)
		{
			Participant = participant;
			Round = round;
			Turn = turn;
		}

		/// <summary>
		/// The key of the given ship's turn that comes the given number of its own turns after
		/// this one, counting its turns a round.
		/// </summary>
		public ShipDuelTurnKey Advance(ShipState ship, int turns)
		{
			int turnsPerRound = System.Math.Max(1, ship.TurnsPerRound);
			int total = Turn + turns;
			return new ShipDuelTurnKey(Participant, Round + total / turnsPerRound, total % turnsPerRound);
		}

		public override bool Equals(object obj)
		{
			return obj is ShipDuelTurnKey && this == (ShipDuelTurnKey)obj;
		}

		public override int GetHashCode()
		{
			return (int)Participant + Round * 7 + Turn * 131;
		}

		public static bool operator ==(ShipDuelTurnKey a, ShipDuelTurnKey b)
		{
			return a.Participant == b.Participant && a.Round == b.Round && a.Turn == b.Turn;
		}

		public static bool operator !=(ShipDuelTurnKey a, ShipDuelTurnKey b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return Participant + " round " + Round + " turn " + Turn;
		}
	}
}
