using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A voice that speaks chatter and dialogue.
	/// </summary>
	public class SpeakerGameData : GameDataObject
	{
		public const string DataTypeID = "2f6e8a0c-4b1d-4e3f-8a5c-7d9e1f3b5a12";

		private static SpeakerGameData s_empty;

		public static SpeakerGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SpeakerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SpeakerComponent SpeakerComponent { get; private set; }

		public Gender Gender { get { return SpeakerComponent.Gender; } }
		public Guid ChatterFile { get { return SpeakerComponent.ChatterFile; } }

		public enum FriendlynessType
		{
			Friendly,
			Neutral,
			Hostile,
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			SpeakerComponent = GetComponent(typeof(SpeakerComponent)) as SpeakerComponent;
			if (SpeakerComponent == null)
			{
				SpeakerComponent = Game.GameData.SpeakerComponent.Empty;
			}
		}
	}
}
