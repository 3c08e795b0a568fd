using System;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	//****************************************************************
	// SharedTargetAbilityGameData
	//****************************************************************
	
	public class SharedTargetAbilityGameData : GenericAbilityGameData
	{
		// Abilities that share their target when combined with other shared target abilities
		public const String DataTypeID = "b237c4ee-f29d-4355-aaf0-8dfcbb7050fc";
		public const String BundleName = "abilities";

		private static SharedTargetAbilityGameData s_empty = null;

		/// <summary>
		/// Built on first use and then shared by every reference that fails to resolve, so it must
		/// not be changed.
		/// </summary>
		public static SharedTargetAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SharedTargetAbilityGameData();
					// Set up as an empty object so its component links fall back to empty
					// components.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		//Property to easily access the Component which contains the data related to SharedTargetAbility.
		public SharedTargetAbilityComponent SharedTargetAbilityComponent { get; private set;}

		public ShareTargetTypes ShareTarget
		{
			get
			{
				return SharedTargetAbilityComponent.ShareTarget;
			}
		}


		/// <summary>
		/// Call base first so the inherited component links are set before this one.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();

			//Check for a component of type SharedTargetAbilityComponent.
			//If there is not one, this object will be empty.
			SharedTargetAbilityComponent = GetComponent(typeof(SharedTargetAbilityComponent)) as SharedTargetAbilityComponent;
			// Without a component, the shared empty component stands in, so ShareTarget never
			// dereferences null.
			if (SharedTargetAbilityComponent == null)
			{
				SharedTargetAbilityComponent = SharedTargetAbilityComponent.Empty;
			}
		}
	}

	//****************************************************************
	// SharedTargetAbilityGameDataReference
	//****************************************************************

	[System.Serializable]
	public class SharedTargetAbilityGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(SharedTargetAbilityGameData.DataTypeID) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private SharedTargetAbilityGameData m_data = null;

		public SharedTargetAbilityGameDataReference()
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

		public SharedTargetAbilityGameData Data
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
		/// If the ID is missing or names another type, the shared Empty is used; at runtime the ID
		/// is also cleared.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			m_data = ResourceManager.GetGameDataObject(ID) as SharedTargetAbilityGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = SharedTargetAbilityGameData.Empty;
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Each component accessor resolves the reference on first use, so these never return
		/// through a null m_data.
		/// </summary>
		public GenericAbilityComponent GenericAbilityComponent { get { if (m_data != null) return m_data.GenericAbilityComponent; AssignReference(); return m_data.GenericAbilityComponent; } }
		public ProgressionUnlockableComponent ProgressionUnlockableComponent { get { if (m_data != null) return m_data.ProgressionUnlockableComponent; AssignReference(); return m_data.ProgressionUnlockableComponent; } }
		public SharedTargetAbilityComponent SharedTargetAbilityComponent { get { if (m_data != null) return m_data.SharedTargetAbilityComponent; AssignReference(); return m_data.SharedTargetAbilityComponent; } }
		public ShareTargetTypes ShareTarget { get { return SharedTargetAbilityComponent.ShareTarget; } }
	}
}
