using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A recovery time after an attack.
	/// </summary>
	public class RecoveryTimeGameData : GameDataObject
	{
		private static RecoveryTimeGameData s_empty;

		public static RecoveryTimeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecoveryTimeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public RecoveryTimeComponent RecoveryTimeComponent { get; private set; }

		public float Duration { get { return RecoveryTimeComponent.Duration; } }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			RecoveryTimeComponent = GetComponent(typeof(RecoveryTimeComponent)) as RecoveryTimeComponent;
			if (RecoveryTimeComponent == null)
			{
				RecoveryTimeComponent = Game.GameData.RecoveryTimeComponent.Empty;
			}
		}
	}
}
