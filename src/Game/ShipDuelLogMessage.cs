namespace Game
{
	/// <summary>
	/// A line of the ship duel log, shown in the console.
	/// </summary>
	public class ShipDuelLogMessage
	{
		public string Text;

		public ShipDuelLogMessage(string text)
		{
			Text = text;
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
