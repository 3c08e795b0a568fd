/*
 * A personality record that crew members link to by ID. Its data lives in a
 * ShipCrewPersonalityComponent that AssignComponentLinks attaches, and each property and name
 * method here forwards to that component. When the record has no such component, the shared empty
 * component is attached in its place, so the forwarding still has an object to call.
 */
using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A personality a crew member can have.
	/// </summary>
	public class ShipCrewPersonalityGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "4ae4504a-78c7-4fa0-b5b4-c2575cc7c58d";
		public const string BundleName = "ships";

		private static ShipCrewPersonalityGameData s_empty;

		public static ShipCrewPersonalityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewPersonalityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipCrewPersonalityComponent ShipCrewPersonalityComponent { get; private set; }

		public string Icon { get { return ShipCrewPersonalityComponent.Icon; } }
		public bool DisqualifyAsSpeaker { get { return ShipCrewPersonalityComponent.DisqualifyAsSpeaker; } }
		public int DisplayName { get { return ShipCrewPersonalityComponent.DisplayName; } }
		public string GetDisplayName() { return ShipCrewPersonalityComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return ShipCrewPersonalityComponent.GetDisplayName(gender); }

		/// <summary>
		/// Serves IDisplayName with the same text that GetDisplayName gives for that gender.
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			// The as-cast gives null both when no component is found and when the one found has
			// another type; both cases take the fallback below.
			ShipCrewPersonalityComponent = GetComponent(typeof(ShipCrewPersonalityComponent)) as ShipCrewPersonalityComponent;
			if (ShipCrewPersonalityComponent == null)
			{
				ShipCrewPersonalityComponent = Game.GameData.ShipCrewPersonalityComponent.Empty;
			}
		}
	}
}
