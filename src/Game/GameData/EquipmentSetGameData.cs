using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A named equipment set that characters can start with: the items of its slots and its props.
	/// </summary>
	public class EquipmentSetGameData : GameDataObject
	{
		public const string DataTypeID = "7d1e4b92-c05a-4f38-b6e1-3a9f2c8d5e74";

		private static EquipmentSetGameData s_empty;

		public static EquipmentSetGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new EquipmentSetGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public EquipmentSetComponent EquipmentSetComponent { get; private set; }

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-through never reads null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			EquipmentSetComponent = GetComponent(typeof(EquipmentSetComponent)) as EquipmentSetComponent;
			if (EquipmentSetComponent == null)
			{
				EquipmentSetComponent = Game.GameData.EquipmentSetComponent.Empty;
			}
		}
	}
}
