/*
 * Defines ship attribute data that the encounter UI can show by name and icon, plus a serializable
 * reference that resolves an ID to that data. The data object finds its ShipAttributeComponent
 * once in AssignComponentLinks and forwards type, display name and icon to it. The reference looks
 * its ID up through ResourceManager on first use, falls back to the shared Empty instance, and
 * forwards the same members through the resolved data.
 */
using System;
using Game.UI;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	//****************************************************************
	// ShipAttributeGameData
	//****************************************************************
	
	public class ShipAttributeGameData : GameDataObject, IDisplayName, IIcon
	{
		//Ship attributes used as supplementary information behind the Encounter UI
		public const String DataTypeID = "df16fe69-dc08-48c5-8007-d2ff6774fb55";
		public const String BundleName = "global";

		private static ShipAttributeGameData s_empty = null;

		/// <summary>
		/// Created on first read and initialized with InitEmptyGameDataObject before being cached,
		/// so every later read returns that same instance.
		/// </summary>
		public static ShipAttributeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShipAttributeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		//Property to easily access Ship Attribute Component members
		public ShipAttributeComponent ShipAttributeComponent { get; private set;}

		public ShipAttributeType Type
		{
			get
			{
				return ShipAttributeComponent.Type;
			}
		}

		public int DisplayName
		{
			get
			{
				return ShipAttributeComponent.DisplayName;
			}
		}

		public String GetDisplayName()
		{
			return ShipAttributeComponent.GetDisplayName();
		}

		public String GetDisplayName(Gender gender)
		{
			return ShipAttributeComponent.GetDisplayName(gender);
		}

		public String Icon
		{
			get
			{
				return ShipAttributeComponent.Icon;
			}
		}

		/// <summary>
		/// Must run before the forwarding members are read, because ShipAttributeComponent stays
		/// null until this assigns it; a missing component is replaced with
		/// ShipAttributeComponent.Empty.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			//Check for a component of type ShipAttributeComponent.
			//If there is not one, this object will be empty.
			ShipAttributeComponent = GetComponent(typeof(ShipAttributeComponent)) as ShipAttributeComponent;
			if (ShipAttributeComponent == null)
			{
				ShipAttributeComponent = ShipAttributeComponent.Empty;
			}
		}

		public string GetName(Gender gender) { return GetDisplayName(gender); }
		/// <summary>
		/// Builds the key from the game system icons atlas and the icon path's file name without
		/// its extension, so an Icon of "Icons/Ship/Hull.png" becomes "Hull".
		/// </summary>
		public SpriteKey GetSpriteIcon() { return new SpriteKey(UIAtlasManager.Instance.GameSystemIcons, System.IO.Path.GetFileNameWithoutExtension(Icon)); }
	}

	//****************************************************************
	// ShipAttributeGameDataReference
	//****************************************************************

	[System.Serializable]
	public class ShipAttributeGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(ShipAttributeGameData.DataTypeID) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private ShipAttributeGameData m_data = null;

		public ShipAttributeGameDataReference()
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

		public ShipAttributeGameData Data
		{
			get
			{
				if (m_data != null)
					return m_data;
				AssignReference();
				return m_data;
			}
		}

		public override void AssignReference()
		{
			base.AssignReference();
			// A missing ID and data of another type both yield null here, and both fall through to
			// the Empty case below.
			m_data = ResourceManager.GetGameDataObject(ID) as ShipAttributeGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = ShipAttributeGameData.Empty;
				// Outside play mode the stored ID is left untouched; only during play does a
				// failed lookup clear it to Guid.Empty.
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Resolves through AssignReference when nothing is cached; Type, DisplayName, both
		/// GetDisplayName overloads and Icon below all read through this property.
		/// </summary>
		public ShipAttributeComponent ShipAttributeComponent { get { if (m_data != null) return m_data.ShipAttributeComponent; AssignReference(); return m_data.ShipAttributeComponent; } }
		public ShipAttributeType Type { get { return ShipAttributeComponent.Type; } }
		public int DisplayName { get { return ShipAttributeComponent.DisplayName; } }
		public String GetDisplayName() { return ShipAttributeComponent.GetDisplayName(); }
		public String GetDisplayName(Gender gender) { return ShipAttributeComponent.GetDisplayName(gender); }
		public String Icon { get { return ShipAttributeComponent.Icon; } }
	}
}
