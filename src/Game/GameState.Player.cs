namespace Game
{
	public partial class GameState
	{
		private static Player s_playerCharacter = null;

		/// <summary>
		/// The player's character, found in the scene the first time it is asked for.
		/// </summary>
		public static Player PlayerCharacter
		{
			get
			{
				if (s_playerCharacter == null)
				{
					s_playerCharacter = UnityEngine.Object.FindObjectOfType<Player>();
				}
				return s_playerCharacter;
			}
			set
			{
				s_playerCharacter = value;
			}
		}
	}
}
