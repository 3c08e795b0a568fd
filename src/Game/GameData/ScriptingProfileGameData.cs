using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A scripting profile: the player, party and world state that a test of the scripts starts from.
	/// </summary>
	public class ScriptingProfileGameData : GameDataObject
	{
		public const string DataTypeID = "5e7d1c3b-9a2f-4d8e-b6c1-0a3f5e7d9b06";

		private static ScriptingProfileGameData s_empty;

		public static ScriptingProfileGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ScriptingProfileGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ScriptingProfileComponent ScriptingProfileComponent { get; private set; }


		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ScriptingProfileComponent = GetComponent(typeof(ScriptingProfileComponent)) as ScriptingProfileComponent;
			if (ScriptingProfileComponent == null)
			{
				ScriptingProfileComponent = Game.GameData.ScriptingProfileComponent.Empty;
			}
		}
	}
}
