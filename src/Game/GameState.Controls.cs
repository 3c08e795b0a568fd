namespace Game
{
	public partial class GameState
	{
		/// <summary>
		/// The player's key bindings.
		/// </summary>
		public static ControlMapping Controls = new ControlMapping();
	}
}
