using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A group of bonuses a new game can start with.
	/// </summary>
	public class NewGameBonusGroupGameData : GameDataObject
	{
		private static NewGameBonusGroupGameData s_empty;

		public static NewGameBonusGroupGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NewGameBonusGroupGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public NewGameBonusGroupComponent NewGameBonusGroupComponent { get; private set; }

		public NewGameBonusStructure[] Bonuses { get { return NewGameBonusGroupComponent.Bonuses; } }
		public int DisplayString { get { return NewGameBonusGroupComponent.DisplayString; } }
		public string GetDisplayString() { return NewGameBonusGroupComponent.GetDisplayString(); }
		public int DescriptionString { get { return NewGameBonusGroupComponent.DescriptionString; } }
		public string GetDescriptionString() { return NewGameBonusGroupComponent.GetDescriptionString(); }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			NewGameBonusGroupComponent = GetComponent(typeof(NewGameBonusGroupComponent)) as NewGameBonusGroupComponent;
			if (NewGameBonusGroupComponent == null)
			{
				NewGameBonusGroupComponent = Game.GameData.NewGameBonusGroupComponent.Empty;
			}
		}
	}
}
