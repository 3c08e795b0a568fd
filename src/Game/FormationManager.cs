/*
 * Keeps the party's movement formations as five Formation objects, each an ordered list of local
 * positions, built lazily on the first GetFormation or GetFormationCount call. Slots 0 to 2 hold
 * preset shapes and slots 3 and 4 hold editable custom shapes. The selected index and the custom
 * shapes' points live in one nested PersistentData object. Save and SaveJson write its lists as
 * they stand, so PreSave must copy the custom shapes into them first. Load only fills the lists,
 * and PostLoad moves any non-empty list back into its formation. A loaded-game reset rebuilds the
 * defaults and empties the lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Onyx;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class FormationManager : SingletonBehavior<FormationManager>, IPersistentData, IPersistentDataJson
	{
		/// <summary>
		/// Holds an ordered list of positions plus an icon name and a display string; each
		/// Initialize method replaces the whole list with a preset shape.
		/// </summary>
		public class Formation
		{
			public string Icon { get; private set; }
			public DatabaseString DisplayName { get; private set; }

			/// <summary>
			/// Spacing unit for every preset shape: neighbouring slots sit 1.25 apart along x, and
			/// rows step back along negative z by multiples of it.
			/// </summary>
			public static float FormationScale
			{
				get { return 1.25f; }
			}

			private List<Vector3> FormationData = new List<Vector3>();

			public int PositionCount
			{
				get { return FormationData.Count; }
			}

			/// <summary>
			/// No bounds check here, so an index outside 0 to PositionCount - 1 throws from the
			/// List indexer.
			/// </summary>
			public Vector3 GetPositionByIndex(int index)
			{
				return FormationData[index];
			}

			/// <summary>
			/// Only overwrites an existing slot. An index at or past the end logs an on-screen
			/// warning and changes nothing, so growing a shape goes through AddPosition.
			/// </summary>
			public void SetFormationPosition(int index, Vector3 position)
			{
				if(index >= FormationData.Count)
				{
					UIDebug.LogOnScreenWarning("Attempting to save a formation position in an unavailable slot.", UIDebug.Department.Programming, 10f);
					return;
				}
				FormationData[index] = position;
			}

			public void InitializeDoubleLine()
			{
				FormationData.Clear();
				FormationData.Add(new Vector3(0.0f, 0f, 0f));
				// i takes 1, 3, 5, 7, 9 and 11, so (i + 1) / 2 gives rows 1 to 6; for example, i =
				// 5 is row 3 at z = -3.75. Each row adds a left and a right slot, giving 13
				// positions with the origin.
				for (int i = 1; i < 12; i += 2)
				{
					FormationData.Add(new Vector3(-FormationScale, 0f, -FormationScale * ((i + 1) / 2)));
					FormationData.Add(new Vector3(FormationScale, 0f, -FormationScale * ((i + 1) / 2)));
				}
				Icon = "ICO_formationA";
				// Changes the ID on the DatabaseString made by the constructor instead of
				// replacing the object.
				DisplayName.StringID = 1709;
			}

			/// <summary>
			/// Builds 12 positions: the origin, two slots in row 1, then three slots at x = -2.5,
			/// 2.5 and 0 in each of rows 2 to 4. RecreateFormations does not use this shape.
			/// </summary>
			public void InitializeTriangle()
			{
				FormationData.Clear();
				FormationData.Add(new Vector3(0f, 0f, 0f));
				FormationData.Add(new Vector3(FormationScale, 0f, -FormationScale));
				FormationData.Add(new Vector3(-FormationScale, 0f, -FormationScale));
				FormationData.Add(new Vector3(FormationScale * 2, 0f, -FormationScale * 2));
				FormationData.Add(new Vector3(-FormationScale * 2, 0f, -FormationScale * 2));
				FormationData.Add(new Vector3(0f, 0f, -FormationScale * 2));
				FormationData.Add(new Vector3(FormationScale * 2, 0f, -FormationScale * 3));
				FormationData.Add(new Vector3(-FormationScale * 2, 0f, -FormationScale * 3));
				FormationData.Add(new Vector3(0f, 0f, -FormationScale * 3));
				FormationData.Add(new Vector3(FormationScale * 2, 0f, -FormationScale * 4));
				FormationData.Add(new Vector3(-FormationScale * 2, 0f, -FormationScale * 4));
				FormationData.Add(new Vector3(0f, 0f, -FormationScale * 4));
				Icon = "ICO_formationB";
				DisplayName.StringID = 1710;
			}

			public void InitializeSingleFile()
			{
				FormationData.Clear();
				// Places 12 slots straight back from the origin, at z = 0, -1.25 and so on down to
				// -13.75.
				for (int i = 0; i < 12; i++)
				{
					FormationData.Add(new Vector3(0, 0f, -FormationScale * i));
				}
				Icon = "ICO_formationC";
				DisplayName.StringID = 1711;
			}

			public void InitializeX()
			{
				FormationData.Clear();
				// i takes 0, 3, 6 and 9, so factor is 0, 2, 4 and 6. Each pass adds a pair at z =
				// -1.25 * factor and a centre slot one row further back. For example, i = 3 puts
				// the pair at z = -2.5 and the centre at -3.75, for 12 slots in all.
				for (int i = 0; i < 12; i += 3)
				{ 
					int factor = 2 * (i / 3);
					FormationData.Add(new Vector3(-FormationScale, 0f, -FormationScale * factor));
					FormationData.Add(new Vector3(FormationScale, 0f, -FormationScale * factor));
					FormationData.Add(new Vector3(0f, 0f, -FormationScale * (factor + 1)));
				}
				Icon = "ICO_formationX";
				DisplayName.StringID = 2999;
			}

			/// <summary>
			/// Starts from the single-file shape and changes only the icon and text ID, so a fresh
			/// custom slot holds 12 positions.
			/// </summary>
			public void InitializeCustom()
			{
				InitializeSingleFile();
				Icon = "ICO_formationCustom";
				DisplayName.StringID = 1712;
			}

			/// <summary>
			/// ClearPositions and AddPosition let PostLoad rebuild a shape of any length.
			/// </summary>
			public void ClearPositions()
			{
				FormationData.Clear();
			}

			public void AddPosition(Vector3 position)
			{
				FormationData.Add(position);
			}

			/// <summary>
			/// Creates the DisplayName object in the Gui table; the Initialize methods later change
			/// only its StringID, so they rely on this instance existing.
			/// </summary>
			public Formation()
			{
				Icon = "ICO_formationCustom";
				DisplayName = new DatabaseString(StringTableType.Gui, 1712);
			}
		}

		public const int StandardFormationCount = 3; // The number of default formations provided.
		/// <summary>
		/// Null until first built. Indices 0 to 2 are the standard shapes and 3 and 4 the custom
		/// ones, which PreSave and PostLoad address by number.
		/// </summary>
		private Formation[] m_formations;

		#region PersistentData
		[Serializable]
		private class PersistentData
		{
			[NonSerialized] public int m_currentFormationIndex;
			[NonSerialized] public List<Vector3> m_serializedCustomFormation1 = new List<Vector3>();
			[NonSerialized] public List<Vector3> m_serializedCustomFormation2 = new List<Vector3>();
		}

		/// <summary>
		/// Version of the binary layout. Load accepts this version and version 1, which holds only
		/// the formation index.
		/// </summary>
		public const int SaveVersion = 2;

		[NonSerialized]
		private int m_loadVersion;

		[HideInInspector]
		private PersistentData m_persistentFormationManager = new PersistentData();
		#endregion

		/// <summary>
		/// Raised with the new index whenever the CurrentFormationIndex setter stores a different
		/// value.
		/// </summary>
		public readonly OnyxEvent<int> OnFormationChanged = new OnyxEvent<int>();

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			// Subscribed here and removed in OnyxDestroy, so a destroyed manager no longer
			// receives resets.
			GameState.OnReset.Subscribe(OnGameStateReset);
		}

		protected override void OnyxDestroy()
		{
			GameState.OnReset.Unsubscribe(OnGameStateReset);
			base.OnyxDestroy();
		}

		private void InitializeDefaultFormations()
		{
			// Builds only while the array is still null, so custom edits made earlier are kept.
			if(m_formations != null) return;
			RecreateFormations();
		}

		private void RecreateFormations()
		{
			// Always allocates new objects and drops any custom positions. Slot order is double
			// line, X, single file, then the two custom slots.
			m_formations = new Formation[StandardFormationCount + 2];
			m_formations[0] = new Formation();
			m_formations[0].InitializeDoubleLine();
			m_formations[1] = new Formation();
			m_formations[1].InitializeX();
			m_formations[2] = new Formation(); 
			m_formations[2].InitializeSingleFile();
			m_formations[3] = new Formation(); 
			m_formations[3].InitializeCustom();
			m_formations[4] = new Formation(); 
			m_formations[4].InitializeCustom();
		}

		private void OnGameStateReset(GameState.ResetStyle style)
		{
			// Only a loaded-game reset rebuilds. The lists are emptied as well, so leftover custom
			// points are not copied in by a later PostLoad.
			if (style == GameState.ResetStyle.LoadedGame)
			{
				RecreateFormations();
				m_serializedCustomFormation1.Clear();
				m_serializedCustomFormation2.Clear();
			}
		}

		/// <summary>
		/// Values are not range-checked here; a value outside 0 to 4 is stored and fails only when
		/// GetFormation indexes the array. Setting the same value again raises no event.
		/// </summary>
		public int CurrentFormationIndex
		{
			get { return m_currentFormationIndex; }
			set
			{
				if (m_currentFormationIndex != value)
				{
					m_currentFormationIndex = value;
					OnFormationChanged.Trigger(m_currentFormationIndex);
				}
			}
		}
		
		public Formation GetCurrentFormation()
		{
			return GetFormation(CurrentFormationIndex);
		}

		/// <summary>
		/// Triggers lazy creation, so even the first call returns 5.
		/// </summary>
		public int GetFormationCount()
		{
			InitializeDefaultFormations();
			return m_formations.Length;
		}

		public Formation GetFormation(int index)
		{
			InitializeDefaultFormations();
			return m_formations[index];
		}

		#region IPersistentData implementation
		public static readonly Guid TypeID = new Guid("2213b07e-011a-4d6b-9393-21b0155840d9");

		/// <summary>
		/// Replaces both persistent lists with the positions of formations 3 and 4. It indexes
		/// m_formations directly, so the array must already be built.
		/// </summary>
		public void PreSave()
		{
			m_serializedCustomFormation1.Clear();
			for (int i = 0; i < m_formations[3].PositionCount; i++)
			{
				m_serializedCustomFormation1.Add(m_formations[3].GetPositionByIndex(i));
			}
			m_serializedCustomFormation2.Clear();
			for (int i = 0; i < m_formations[4].PositionCount; i++)
			{
				m_serializedCustomFormation2.Add(m_formations[4].GetPositionByIndex(i));
			}
		}

		public void PostLoad()
		{
			// An empty list leaves its formation unchanged; for example, a version 1 load fills no
			// list, so the default custom shapes remain. Lists are emptied after use, so a
			// repeated PostLoad does nothing.
			if (m_serializedCustomFormation1.Count > 0)
			{
				m_formations[3].ClearPositions();
				for (int i = 0; i < m_serializedCustomFormation1.Count; i++)
				{
					m_formations[3].AddPosition(m_serializedCustomFormation1[i]);
				}
				m_serializedCustomFormation1.Clear();
			}
			if (m_serializedCustomFormation2.Count > 0)
			{
				m_formations[4].ClearPositions();
				for (int i = 0; i < m_serializedCustomFormation2.Count; i++)
				{
					m_formations[4].AddPosition(m_serializedCustomFormation2[i]);
				}
				m_serializedCustomFormation2.Clear();
			}
		}

		public Guid GetTypeID() { return TypeID; }
		public int GetSaveVersion() { return SaveVersion; }

		/// <summary>
		/// These private properties forward to m_persistentFormationManager, so the index and both
		/// lists have a single store shared with Save and Load.
		/// </summary>
		private int m_currentFormationIndex { get { return m_persistentFormationManager.m_currentFormationIndex; } set { m_persistentFormationManager.m_currentFormationIndex = value; } }
		private List<Vector3> m_serializedCustomFormation1 { get { return m_persistentFormationManager.m_serializedCustomFormation1; } set { m_persistentFormationManager.m_serializedCustomFormation1 = value; } }
		private List<Vector3> m_serializedCustomFormation2 { get { return m_persistentFormationManager.m_serializedCustomFormation2; } set { m_persistentFormationManager.m_serializedCustomFormation2 = value; } }

		public bool ShouldSave()
		{
			return true;
		}

		public void Save(BinaryWriter writer)
		{
			// Binary layout: the index, the count of custom list 1 and its Vector3s, then the
			// count of custom list 2 and its Vector3s. LoadVersion2 reads them in this same order.
			PersistentUtils.WriteInt(writer, m_persistentFormationManager.m_currentFormationIndex);
			PersistentUtils.WriteInt(writer, m_persistentFormationManager.m_serializedCustomFormation1.Count);
			for (int i = 0; i < m_persistentFormationManager.m_serializedCustomFormation1.Count; i++)
			{
				PersistentUtils.WriteVector3(writer, m_persistentFormationManager.m_serializedCustomFormation1[i]);
			}
			PersistentUtils.WriteInt(writer, m_persistentFormationManager.m_serializedCustomFormation2.Count);
			for (int i = 0; i < m_persistentFormationManager.m_serializedCustomFormation2.Count; i++)
			{
				PersistentUtils.WriteVector3(writer, m_persistentFormationManager.m_serializedCustomFormation2[i]);
			}
		}

		#region PersistentDataJson Implementation
		/// <summary>
		/// Writes the same three values as Save under their field names, with each vector as an
		/// object of x, y and z. Commas go only between keys and between array items.
		/// </summary>
		public void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "m_currentFormationIndex", m_persistentFormationManager.m_currentFormationIndex);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedCustomFormation1");
			for (int i = 0; i < m_persistentFormationManager.m_serializedCustomFormation1.Count; i++)
			{
				if (i != 0) PersistentUtils.WriteJsonComma(writer);
				WriteJsonVector3Element(writer, m_persistentFormationManager.m_serializedCustomFormation1[i]);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "m_serializedCustomFormation2");
			for (int i = 0; i < m_persistentFormationManager.m_serializedCustomFormation2.Count; i++)
			{
				if (i != 0) PersistentUtils.WriteJsonComma(writer);
				WriteJsonVector3Element(writer, m_persistentFormationManager.m_serializedCustomFormation2[i]);
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		private static void WriteJsonVector3Element(StringBuilder writer, Vector3 value)
		{
			PersistentUtils.WriteJsonObjectBegin(writer);
			PersistentUtils.WriteJsonFloat(writer, "x", value.x);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "y", value.y);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonFloat(writer, "z", value.z);
			PersistentUtils.WriteJsonObjectEnd(writer);
		}
		#endregion

		public void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			// Registers the object with the raw version before parsing; an unknown version then
			// throws.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion2(reader);
					break;
				case 1:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into FormationManager.");
			}
		}

		public void LoadJson(JsonTextReader jsonReader)
		{
			// Registers the object as loaded at version 1; no values are read from jsonReader.
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
		}

		private void LoadVersion2(BinaryReader reader)
		{
			// Writes the persistent field directly, bypassing the setter, so OnFormationChanged is
			// not raised on load.
			m_persistentFormationManager.m_currentFormationIndex = PersistentUtils.ReadInt(reader);
			m_serializedCustomFormation1.Clear();
			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
				m_persistentFormationManager.m_serializedCustomFormation1.Add(PersistentUtils.ReadVector3(reader));
			m_serializedCustomFormation2.Clear();
			count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; i++)
				m_persistentFormationManager.m_serializedCustomFormation2.Add(PersistentUtils.ReadVector3(reader));
		}

		private void LoadVersion1(BinaryReader reader)
		{
			// Reads only the index and leaves the custom lists untouched.
			m_persistentFormationManager.m_currentFormationIndex = PersistentUtils.ReadInt(reader);
		}
		#endregion

	}
}
