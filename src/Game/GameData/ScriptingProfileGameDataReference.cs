/*
 * Resolves a serialized ID into the scripting profile game data it names, and exposes that
 * profile's fields (race, deity, classes, companions, difficulty, hour of day and so on) directly
 * on the reference. Data and every pass-through property resolve lazily. The first read with
 * nothing cached calls AssignReference, which looks the ID up in ResourceManager and substitutes
 * ScriptingProfileGameData.Empty when no object of the right type is found.
 */
using UnityEngine;
using System;
using Onyx;

namespace Game.GameData 
{
	/// <summary>
	/// Auto-generated GameDataReference - DO NOT MODIFY
	/// </summary>
	[System.Serializable]
	public class ScriptingProfileGameDataReference : GameDataReference
	{
		// Data type IDs assigned to data generated from this reference
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid( ScriptingProfileGameData.DataTypeID ) };

		// Reference to the actual data, safe to access directly, will refresh itself if it doesn't currently point to anything
 		private ScriptingProfileGameData m_data = null;

		public ScriptingProfileGameDataReference()
		{
		}
		
		/// <summary>
		/// Returns the same static single-entry array on every call, built from
		/// ScriptingProfileGameData.DataTypeID.
		/// </summary>
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}

		public ScriptingProfileGameData Data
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
			// The as-cast turns both a missing entry and an entry of another data type into null,
			// and the branch below handles both cases the same way.
			m_data = ResourceManager.GetGameDataObject(ID) as ScriptingProfileGameData;
			
			if (m_data == null)
			{
				// assign empty game data
				m_data = ScriptingProfileGameData.Empty;
				// Only during play is the ID cleared to Guid.Empty; in the editor the stored ID is
				// kept even though the empty profile is used.
				if (Application.isPlaying)
					ID = Guid.Empty;
			}
		}

		/// <summary>
		/// Checks m_data directly rather than going through Data, and resolves once if it is null;
		/// every property below reads through this one.
		/// </summary>
		public ScriptingProfileComponent ScriptingProfileComponent { get { if (m_data != null) return m_data.ScriptingProfileComponent; AssignReference(); return m_data.ScriptingProfileComponent; } }
		public Gender Gender { get { return ScriptingProfileComponent.Gender; } }
		public Race Race { get { return ScriptingProfileComponent.Race; } }
		public Subrace Subrace { get { return ScriptingProfileComponent.Subrace; } }
		public CultureGameData Culture { get { return ScriptingProfileComponent.Culture; } }
		public Guid CultureID { get { return ScriptingProfileComponent.CultureID; } }
		public Background Background { get { return ScriptingProfileComponent.Background; } }
		public DeityGameData Deity { get { return ScriptingProfileComponent.Deity; } }
		public Guid DeityID { get { return ScriptingProfileComponent.DeityID; } }
		public PaladinOrderGameData PaladinOrder { get { return ScriptingProfileComponent.PaladinOrder; } }
		public Guid PaladinOrderID { get { return ScriptingProfileComponent.PaladinOrderID; } }
		public ScriptingProfileClassesStructure Classes { get { return ScriptingProfileComponent.Classes; } }
		public ScriptingProfileAttributesStructure[] Attributes { get { return ScriptingProfileComponent.Attributes; } }
		public ScriptingProfileSkillsStructure Skills { get { return ScriptingProfileComponent.Skills; } }
		public ScriptingProfileDispositionsStructure Dispositions { get { return ScriptingProfileComponent.Dispositions; } }
		public ScriptingProfileCompanionsStructure Companions { get { return ScriptingProfileComponent.Companions; } }
		public GameDifficulty Difficulty { get { return ScriptingProfileComponent.Difficulty; } }
		public int CurrentHourOfDay { get { return ScriptingProfileComponent.CurrentHourOfDay; } }
	}
}
