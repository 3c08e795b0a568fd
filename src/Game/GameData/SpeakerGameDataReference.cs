using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a SpeakerGameData that resolves on first use and falls back to SpeakerGameData.Empty.
	/// </summary>
	[Serializable]
	public class SpeakerGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(SpeakerGameData.DataTypeID) };

		private SpeakerGameData m_data;

		public SpeakerGameDataReference()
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

		public override void AssignReference()
		{
			base.AssignReference();

			m_data = ResourceManager.GetGameDataObject(ID) as SpeakerGameData;
			if (m_data == null)
			{
				m_data = SpeakerGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public SpeakerGameData Data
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

		public SpeakerComponent SpeakerComponent
		{
			get
			{
				return Data.SpeakerComponent;
			}
		}

		public Gender Gender { get { return SpeakerComponent.Gender; } }
		public Guid ChatterFile { get { return SpeakerComponent.ChatterFile; } }
	}
}
