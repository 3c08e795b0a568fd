using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The voices a player character can pick in character creation.
	/// </summary>
	public class PlayerVoiceSetGameData : GameDataObject
	{
		private static PlayerVoiceSetGameData s_empty;

		public static PlayerVoiceSetGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PlayerVoiceSetGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PlayerVoiceSetComponent PlayerVoiceSetComponent { get; private set; }

		public PlayerVoiceSetStructure[] PlayerSpeakers { get { return PlayerVoiceSetComponent.PlayerSpeakers; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			PlayerVoiceSetComponent = GetComponent(typeof(PlayerVoiceSetComponent)) as PlayerVoiceSetComponent;
			if (PlayerVoiceSetComponent == null)
			{
				PlayerVoiceSetComponent = Game.GameData.PlayerVoiceSetComponent.Empty;
			}
		}
	}
}
