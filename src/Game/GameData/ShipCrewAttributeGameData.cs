using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	//****************************************************************
	// ShipCrewAttributeGameData
	//****************************************************************
	
	public class ShipCrewAttributeGameData : GameDataObject
	{
		//Crew Attribute game data for Ship Crew Attributes that can be gained over time with crew or loyalty level ups, but cannot be trained at an academy
		public const String DataTypeID = "b91e8346-1401-4b81-a421-372f57dad1aa"; // ShipCrewAttributeGameData
		public const String BundleName = "ships";

		private static ShipCrewAttributeGameData s_empty = null;

		/// <summary>
		/// Lazily built and shared; it stands in for every unresolved reference of this type.
		/// </summary>
		public static ShipCrewAttributeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipCrewAttributeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		//Property to easily access the ShipCrewAttributeComponent
		public ShipCrewAttributeComponent ShipCrewAttributeComponent { get; private set;}

		public ShipCrewAttribute Type
		{
			get
			{
				return ShipCrewAttributeComponent.Type;
			}
		}

		public int DisplayName
		{
			get
			{
				return ShipCrewAttributeComponent.DisplayName;
			}
		}

		public String GetDisplayName()
		{
			return ShipCrewAttributeComponent.GetDisplayName();
		}

		public String GetDisplayName(Gender gender)
		{
			return ShipCrewAttributeComponent.GetDisplayName(gender);
		}


		/// <summary>
		/// Base links must be set first; without a component, the empty component stands in so Type
		/// and DisplayName stay readable.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			//Check for a component of type ShipCrewAttributeComponent.
			//If there is not one, this object will be empty.
			ShipCrewAttributeComponent = GetComponent(typeof(ShipCrewAttributeComponent)) as ShipCrewAttributeComponent;
			if (ShipCrewAttributeComponent == null)
			{
				ShipCrewAttributeComponent = ShipCrewAttributeComponent.Empty;
			}
		}
	}

	//****************************************************************
	// ShipCrewAttributeGameDataReference
	//****************************************************************

	[System.Serializable]
	public class ShipCrewAttributeGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(ShipCrewAttributeGameData.DataTypeID) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private ShipCrewAttributeGameData m_data = null;

		public ShipCrewAttributeGameDataReference()
		{
		}
		
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ShipCrewAttributeGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		/// <summary>
		/// Falls back to the shared Empty; the ID is cleared only in play mode, so edit-time data
		/// keeps its value.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as ShipCrewAttributeGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = ShipCrewAttributeGameData.Empty;
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Resolves the reference on first access; the pass-through properties below rely on it.
		/// </summary>
		public ShipCrewAttributeComponent ShipCrewAttributeComponent { get { if (m_data != null) return m_data.ShipCrewAttributeComponent; AssignReference(); return m_data.ShipCrewAttributeComponent; } }
		public ShipCrewAttribute Type { get { return ShipCrewAttributeComponent.Type; } }
		public int DisplayName { get { return ShipCrewAttributeComponent.DisplayName; } }
		public String GetDisplayName() { return ShipCrewAttributeComponent.GetDisplayName(); }
		public String GetDisplayName(Gender gender) { return ShipCrewAttributeComponent.GetDisplayName(gender); }
	}
}
