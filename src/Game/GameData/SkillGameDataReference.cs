using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Serializable link to a SkillGameData that resolves on first use and falls back to SkillGameData.Empty.
	/// </summary>
	[Serializable]
	public class SkillGameDataReference : GameDataReference
	{
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(SkillGameData.DataTypeID) };

		private SkillGameData m_data;

		public SkillGameDataReference()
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

			m_data = ResourceManager.GetGameDataObject(ID) as SkillGameData;
			if (m_data == null)
			{
				m_data = SkillGameData.Empty;

				// At play time an unresolved ID is cleared; the editor keeps the authored value.
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}

		public SkillGameData Data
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

		public SkillComponent SkillComponent
		{
			get
			{
				return Data.SkillComponent;
			}
		}

		public string Icon { get { return SkillComponent.Icon; } }
		public bool ActiveSkill { get { return SkillComponent.ActiveSkill; } }
		public GlossaryEntryGameData GlossaryEntry { get { return SkillComponent.GlossaryEntry; } }
		public Guid GlossaryEntryID { get { return SkillComponent.GlossaryEntryID; } }
		public int DisplayName { get { return SkillComponent.DisplayName; } }
		public int Description { get { return SkillComponent.Description; } }
	}
}
