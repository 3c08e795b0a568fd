using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A ship: its prefab, base attributes, crew slots and starting crew.
	/// </summary>
	public class ShipGameData : GameDataObject
	{
		public const string DataTypeID = "991b7dc9-d413-4618-8fce-93dc880e0ae0";
		public const string BundleName = "ships";

		private static ShipGameData s_empty;

		public static ShipGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipComponent ShipComponent { get; private set; }

		public string ShipPrefab { get { return ShipComponent.ShipPrefab; } }
		public int StartingCrewCount { get { return ShipComponent.StartingCrewCount; } }
		public ShipCrewSlotCount[] CrewSlots { get { return ShipComponent.CrewSlots; } }
		public ShipAttributeValue[] Attributes { get { return ShipComponent.Attributes; } }

		public int GetStartingCrewCount()
		{
			return StartingCrewCount;
		}

		/// <summary>
		/// How many crew members the ship takes in a job; a job the ship lists no slots for takes none.
		/// </summary>
		public int GetSlotCount(ShipCrewJobType jobType)
		{
			for (int i = 0; i < CrewSlots.Length; i++)
			{
				if (CrewSlots[i].JobType == jobType)
				{
					return CrewSlots[i].Count;
				}
			}
			return 0;
		}

		/// <summary>
		/// The ship's base score in an attribute, without upgrades or crew; an attribute it does not list gives 0.
		/// </summary>
		public int CalculateAttribute(ShipAttributeType attribute)
		{
			for (int i = 0; i < Attributes.Length; i++)
			{
				if (Attributes[i].Attribute == attribute)
				{
					return Attributes[i].Value;
				}
			}
			return 0;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ShipComponent = GetComponent(typeof(ShipComponent)) as ShipComponent;
			if (ShipComponent == null)
			{
				ShipComponent = Game.GameData.ShipComponent.Empty;
			}
		}
	}
}
