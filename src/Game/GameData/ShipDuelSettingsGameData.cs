using System;
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// Settings of ship duels: timings, retreat distance, AI weights and the text of each event type.
	/// </summary>
	public class ShipDuelSettingsGameData : GameDataObject
	{
		public const string DataTypeID = "9b1d3f5a-7c2e-4c6d-8e0f-2c4e6a8c0f34";
		public const string BundleName = "ships";

		private static ShipDuelSettingsGameData s_empty;

		public static ShipDuelSettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipDuelSettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ShipDuelSettingsComponent ShipDuelSettingsComponent { get; private set; }
		public ShipDuelEventSettingsComponent ShipDuelEventSettingsComponent { get; private set; }

		public float CannonInstanceDelay { get { return ShipDuelSettingsComponent.CannonInstanceDelay; } }
		public float CannonResultDelay { get { return ShipDuelSettingsComponent.CannonResultDelay; } }
		public float RetreatDistance { get { return ShipDuelSettingsComponent.RetreatDistance; } }
		public Game.AI.ShipDuelAIWeights GlobalAIWeights { get { return ShipDuelSettingsComponent.GlobalAIWeights; } }
		public ShipDuelEventData[] EventTypeData { get { return ShipDuelEventSettingsComponent.EventTypeData; } }

		private static ShipDuelSettingsGameData s_instance;

		/// <summary>
		/// The first loaded record of this type; looked up again while none is loaded.
		/// </summary>
		public static ShipDuelSettingsGameData Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<ShipDuelSettingsGameData>();
				}
				return s_instance;
			}
		}

		/// <summary>
		/// The settings of an event type, or null when none are set for it.
		/// </summary>
		public ShipDuelEventData GetEventData(ShipDuelEventType eventType)
		{
			for (int i = 0; i < EventTypeData.Length; i++)
			{
				if (EventTypeData[i].EventType == eventType)
				{
					return EventTypeData[i];
				}
			}
			return null;
		}

		/// <summary>
		/// A missing component falls back to its Empty, so the pass-throughs never read null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			ShipDuelSettingsComponent = GetComponent(typeof(ShipDuelSettingsComponent)) as ShipDuelSettingsComponent;
			if (ShipDuelSettingsComponent == null)
			{
				ShipDuelSettingsComponent = Game.GameData.ShipDuelSettingsComponent.Empty;
			}

			ShipDuelEventSettingsComponent = GetComponent(typeof(ShipDuelEventSettingsComponent)) as ShipDuelEventSettingsComponent;
			if (ShipDuelEventSettingsComponent == null)
			{
				ShipDuelEventSettingsComponent = Game.GameData.ShipDuelEventSettingsComponent.Empty;
			}
		}
	}
}
