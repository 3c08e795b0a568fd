/*
 * Resolves the equipment set record that an ID points to, and caches it. Data calls
 * AssignReference on first use, and later reads return the cached object.
 */
using System;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Reference to an EquipmentSetGameData record by ID; a missing record resolves to
	/// EquipmentSetGameData.Empty.
	/// </summary>
	[Serializable]
	public class EquipmentSetDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = { new Guid(EquipmentSetGameData.DataTypeID) };

		/// <summary>
		/// This field is not serialized, so after a load it is null and Data resolves it again from
		/// ID.
		/// </summary>
		[NonSerialized]
		private EquipmentSetGameData m_data;

		public EquipmentSetDataReference()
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

		public EquipmentSetGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}

				AssignReference();
				return m_data;
			}
		}

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as EquipmentSetGameData;
			if (m_data == null)
			{
				m_data = EquipmentSetGameData.Empty;

				// Outside play mode the unresolved ID is kept rather than cleared.
				if (UnityEngine.Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}
	}
}
