/*
 * Holds a party member's auto-attack settings (enabled flag, attack type, per-rest ability use,
 * decision tree selection) and pushes the chosen AI decision trees to the owner's AI controller.
 * Every saved value lives in one nested PersistentData object, and private properties forward to
 * it, so gameplay code and the save code read the same fields. The live trees are an
 * AIDecisionTreeData array, but they are saved as GUIDs. PreSave copies tree IDs into the GUID
 * list before Save, and PostLoad rebuilds the array by looking each GUID up in
 * CustomAIBehaviorManager. Tree changes reach an AI controller only after
 * InitializePartyMemberData has set an owner.
 */
using UnityEngine;
using Onyx;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using GameData = Game.GameData;

namespace Game
{
	[System.Serializable]
	public class AutoAttackSettings : IPersistentData, IPersistentDataJson
    {
		/// <summary>
		/// These fields are marked NonSerialized, so automatic serialization skips them. They are
		/// persisted only through the explicit Save, SaveJson and Load methods below.
		/// </summary>
		[System.Serializable]
		private class PersistentData
		{
			[System.NonSerialized]
			public bool m_isEnabled;

			[System.NonSerialized]
			public bool m_initializedDefaultCustomBehaviors;

			[System.NonSerialized]
			public bool m_usePerRestAbilities = true;

			[System.NonSerialized]
			public GameData.AutoAttackType m_autoAttackType = GameData.AutoAttackType.Aggressive;

            [System.NonSerialized]
            public List<System.Guid> m_decisionTreeGuids = new List<System.Guid>();

			[System.NonSerialized]
			public GameData.AIDecisionTreeSelectionType m_decisionTreeSelectionType = GameData.AIDecisionTreeSelectionType.RandomOrder;
		}

		/// <summary>
		/// This is the single backing store for every saved value; the private properties that
		/// follow only redirect to it.
		/// </summary>
		[HideInInspector]
		PersistentData m_persistentAutoAttackSettings = new PersistentData();

 		private bool m_isEnabled
 		{
			get { return m_persistentAutoAttackSettings.m_isEnabled; }
			set { m_persistentAutoAttackSettings.m_isEnabled = value; }
		}

        private bool m_usePerRestAbilities
        {
            get { return m_persistentAutoAttackSettings.m_usePerRestAbilities; }
			set { m_persistentAutoAttackSettings.m_usePerRestAbilities = value; }
        }

        private GameData.AutoAttackType m_autoAttackType
        {
			get { return m_persistentAutoAttackSettings.m_autoAttackType; }
			set { m_persistentAutoAttackSettings.m_autoAttackType = value; }
		}

        private List<System.Guid> m_decisionTreeGuids
        {
			get { return m_persistentAutoAttackSettings.m_decisionTreeGuids; }
			set { m_persistentAutoAttackSettings.m_decisionTreeGuids = value; }
		}

		private GameData.AIDecisionTreeSelectionType m_decisionTreeSelectionType
		{
			get { return m_persistentAutoAttackSettings.m_decisionTreeSelectionType; }
			set { m_persistentAutoAttackSettings.m_decisionTreeSelectionType = value; }
		}

		private bool m_initializedDefaultCustomBehaviors
		{
			get { return m_persistentAutoAttackSettings.m_initializedDefaultCustomBehaviors; }
			set { m_persistentAutoAttackSettings.m_initializedDefaultCustomBehaviors = value; }
		}

		private PartyMember m_owner = null; 

		/// <summary>
		/// Returned by GetTypeID so the save system can identify this type.
		/// </summary>
		public static readonly System.Guid TypeID = new System.Guid("12bd1c90-bdfd-45a4-ba93-9bfe6dd55580");
		/// <summary>
		/// These are the live trees. They are never written directly; PreSave turns them into GUIDs
		/// and PostLoad turns the GUIDs back into trees.
		/// </summary>
		AIDecisionTreeData[] m_decisionTrees = null;

		/// <summary>
		/// The override state sits outside PersistentData, so it is neither saved nor loaded.
		/// </summary>
		private bool m_overrideSettings = false;

		/// <summary>
		/// Load accepts versions 1 and 2. Version 2 adds the initialized-behaviors flag as the last
		/// field.
		/// </summary>
		public const int SaveVersion = 2;

		[System.NonSerialized]
		private int m_loadVersion;

		GameData.AutoAttackType m_autoAttackTypeOverride = GameData.AutoAttackType.Aggressive;

		/// <summary>
		/// Only sets the override values; nothing is sent to the AI controller here.
		/// </summary>
		public void OverrideSettings(GameData.AutoAttackType autoAttackType)
		{
			m_overrideSettings = true;
			m_autoAttackTypeOverride = autoAttackType;
		}

		/// <summary>
		/// Sends the stored trees to the owner's controller again once the override ends, if an
		/// owner has been set.
		/// </summary>
		public void ClearOverrideSettings()
		{
			m_overrideSettings = false;

			if (m_owner != null)
			{
				m_owner.AIController.SetDecisionTrees(m_decisionTrees);
			}
		}

		public AutoAttackSettings()
		{
			// We need a blank empty constructor for serialization later
		}

		public AutoAttackSettings(bool enabled)
		{
			m_isEnabled = enabled;
		}

		/// <summary>
		/// The getter reports true while an override is active, whatever the stored flag says. The
		/// setter changes only the stored flag, so the change shows once the override is cleared.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				if (m_overrideSettings)
				{
					return true;
				}
				else
				{
					return m_isEnabled;
				}
			}
			set { m_isEnabled = value; }
		}

		public bool UsePerRestAbilities
		{
			get { return m_usePerRestAbilities; }
			set { m_usePerRestAbilities = value; }
		}

		/// <summary>
		/// Setting the trees pushes them to the owner's AI controller at once.
		/// </summary>
		public AIDecisionTreeData[] DecisionTrees
		{
			get { return m_decisionTrees; }
			set
			{
				m_decisionTrees = value;

				ApplyDecisionTreesToAIController();
			}
		}

		/// <summary>
		/// The order of checks is override first, then disabled, then the stored type. For example,
		/// with no override, enabled false and Aggressive stored, the getter returns Passive. The
		/// setter writes only the stored type.
		/// </summary>
		public GameData.AutoAttackType AutoAttackType
		{
			get
			{
				if (m_overrideSettings)
				{
					return m_autoAttackTypeOverride;
				}
				else if (!m_isEnabled)
				{
					return GameData.AutoAttackType.Passive;
				}
				else
				{
					return m_autoAttackType;
				}
			}
			set { m_autoAttackType = value; }
		}

		/// <summary>
		/// Reads and writes the stored type directly, ignoring both the override and the enabled
		/// flag.
		/// </summary>
		public GameData.AutoAttackType SettingsAutoAttackType
		{
			get { return m_autoAttackType; }
			set { m_autoAttackType = value; }
		}

		public void SetBehaviorsInitialized()
		{
			m_initializedDefaultCustomBehaviors = true;
		}

		public bool AreBehaviorsInitialized()
		{
			return m_initializedDefaultCustomBehaviors;
		}

		public GameData.AIDecisionTreeSelectionType DecisionTreeSelectionType
		{
			get { return m_decisionTreeSelectionType; }
			set { m_decisionTreeSelectionType = value; }
		}

        public void InitializePartyMemberData(PartyMember owner)
		{
			m_owner = owner;
		}

		/// <summary>
		/// Copies only the enabled flag, the per-rest flag and the attack type. Trees, GUIDs,
		/// selection type, the initialized flag, the owner and the override are left as they are.
		/// </summary>
		public void Copy(AutoAttackSettings autoAttackSettings)
		{
			this.m_isEnabled = autoAttackSettings.m_isEnabled;
            this.m_usePerRestAbilities = autoAttackSettings.m_usePerRestAbilities;
			this.m_autoAttackType = autoAttackSettings.m_autoAttackType;
		}

		/// <summary>
		/// Replaces each tree with the current GeneratedDecisionTree registered under the same ID,
		/// and skips null entries. At the first ID with no behavior, it stops. With an owner, it
		/// asks CharacterProgression to apply default custom AI to the owner's CharacterStats;
		/// without one, it clears the array. Whatever array is left is then pushed to the
		/// controller.
		/// </summary>
		public void ReapplyCustomAI()
		{
			for (int i = 0; m_decisionTrees != null && i < m_decisionTrees.Length; ++i)
			{
				var decisionTreeData = m_decisionTrees[i];
				if (decisionTreeData == null)
				{
					continue;
				}

				var aiBehavior = CustomAIBehaviorManager.GetBehavior(decisionTreeData.ID);
				if (aiBehavior != null)
				{
					m_decisionTrees[i] = aiBehavior.GeneratedDecisionTree;
				}
				else
				{
					if (m_owner)
					{
						CharacterProgression.ApplyDefaultCustomAI(m_owner.GetComponent<CharacterStats>(), true);
					}
					else
					{
						m_decisionTrees = null;
					}
					break;
				}
			}

			ApplyDecisionTreesToAIController();
		}

		private void ApplyDecisionTreesToAIController()
		{
			if (m_owner)
			{
				m_owner.AIController.SetDecisionTrees(m_decisionTrees);
			}
		}

 		/// <summary>
 		/// Rebuilds the GUID list in the same order as the tree array. It must run before Save,
 		/// which writes only the GUID list.
 		/// </summary>
 		public virtual void PreSave()
        {
			m_decisionTreeGuids.Clear();
			for (int i = 0; (m_decisionTrees != null) && (i < m_decisionTrees.Length); ++i)
			{
				m_decisionTreeGuids.Add(m_decisionTrees[i].ID);
			}
		}

		/// <summary>
		/// Resizing also creates the array when it is null. A GUID with no matching behavior
		/// triggers the same fallback as ReapplyCustomAI, and the loop stops there. Unlike
		/// ReapplyCustomAI, this method does not push the trees to the controller.
		/// </summary>
		public virtual void PostLoad()
		{
			Array.Resize(ref m_decisionTrees, m_decisionTreeGuids.Count);
			for (int i = 0; i < m_decisionTreeGuids.Count; ++i)
			{
				CustomAIBehavior customBehavior = CustomAIBehaviorManager.GetBehavior(m_decisionTreeGuids[i]);
				if (customBehavior != null)
				{
					m_decisionTrees[i] = customBehavior.GeneratedDecisionTree;
				}
				else
				{
                    if (m_owner)
					{
						CharacterProgression.ApplyDefaultCustomAI(m_owner.GetComponent<CharacterStats>(), true);
                    }
                    else
                    {
                        m_decisionTrees = null;
                    }
					break;
				}
			}
		}

		/// <summary>
		/// A static instance created enabled, with the other fields at their defaults, so the
		/// attack type is Aggressive.
		/// </summary>
		public static AutoAttackSettings NPCSettings = new AutoAttackSettings(true);

		#region SAVE_LOAD
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual bool ShouldSave()
		{
			return true;
		}

		/// <summary>
		/// The write order here must match LoadVersion2 exactly, because the binary format has no
		/// field names.
		/// </summary>
		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteBool(writer, m_persistentAutoAttackSettings.m_isEnabled);
			PersistentUtils.WriteBool(writer, m_persistentAutoAttackSettings.m_usePerRestAbilities);
			PersistentUtils.WriteEnum(writer, m_persistentAutoAttackSettings.m_autoAttackType);
			PersistentUtils.WriteInt(writer, m_persistentAutoAttackSettings.m_decisionTreeGuids.Count);
			for (int i = 0; i < m_persistentAutoAttackSettings.m_decisionTreeGuids.Count; ++i)
			{
				PersistentUtils.WriteGuid(writer, m_persistentAutoAttackSettings.m_decisionTreeGuids[i]);
			}
			PersistentUtils.WriteEnum(writer, m_persistentAutoAttackSettings.m_decisionTreeSelectionType);
			PersistentUtils.WriteBool(writer, m_persistentAutoAttackSettings.m_initializedDefaultCustomBehaviors);
		}

		/// <summary>
		/// Writes the fields as comma-separated named JSON values, with the GUIDs as strings. No
		/// enclosing braces are written here.
		/// </summary>
		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonBool(writer, "m_isEnabled", m_persistentAutoAttackSettings.m_isEnabled);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "m_usePerRestAbilities", m_persistentAutoAttackSettings.m_usePerRestAbilities);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "m_autoAttackType", m_persistentAutoAttackSettings.m_autoAttackType);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "m_decisionTreeGuids");
			for (int i = 0; i < m_persistentAutoAttackSettings.m_decisionTreeGuids.Count; ++i)
			{
				if (i != 0)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				PersistentUtils.WriteJsonArrayValue(writer, m_persistentAutoAttackSettings.m_decisionTreeGuids[i].ToString());
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "m_decisionTreeSelectionType", m_persistentAutoAttackSettings.m_decisionTreeSelectionType);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "m_initializedDefaultCustomBehaviors", m_persistentAutoAttackSettings.m_initializedDefaultCustomBehaviors);
		}

		/// <summary>
		/// Registers with SaveLoadManager before reading, then chooses the reader by version. Any
		/// version other than 1 or 2 throws.
		/// </summary>
		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, version);

			switch(m_loadVersion)
			{
				case 1:
				{
					LoadVersion1(reader);
					break;
				}
				case 2:
				{
					LoadVersion2(reader);
					break;
			  	}
				default:
				{
					throw new System.Exception("Invalid version number " + version + " passed into AutoAttackSettings.");
				}

			}
		}

	    /// <summary>
	    /// Reads nothing from jsonReader; it only registers as version 1, so every field keeps its
	    /// current value.
	    /// </summary>
	    public virtual void LoadJson(JsonTextReader jsonReader)
        {
            SaveLoadManager.RegisterIPersistentDataObjectLoaded(this, 1);
        }

		/// <summary>
		/// Reads fields in the same order Save writes them. The GUID count read from the stream
		/// sets how many GUIDs follow, and a count of zero leaves the list empty.
		/// </summary>
		private void LoadVersion2(BinaryReader reader)
		{
			m_persistentAutoAttackSettings.m_isEnabled = PersistentUtils.ReadBool(reader);
			m_persistentAutoAttackSettings.m_usePerRestAbilities = PersistentUtils.ReadBool(reader);
			m_persistentAutoAttackSettings.m_autoAttackType = (GameData.AutoAttackType)PersistentUtils.ReadEnum(reader, typeof(GameData.AutoAttackType));
			// This clears the same list that the loop below fills, reached through the forwarding
			// property.
			m_decisionTreeGuids.Clear();
			int decisionTreeCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < decisionTreeCount; ++i)
			{
				m_persistentAutoAttackSettings.m_decisionTreeGuids.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentAutoAttackSettings.m_decisionTreeSelectionType = (GameData.AIDecisionTreeSelectionType)PersistentUtils.ReadEnum(reader, typeof(GameData.AIDecisionTreeSelectionType));
			m_persistentAutoAttackSettings.m_initializedDefaultCustomBehaviors = PersistentUtils.ReadBool(reader);
		}

		/// <summary>
		/// Identical to LoadVersion2 except that no trailing initialized-behaviors flag is read.
		/// </summary>
		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentAutoAttackSettings.m_isEnabled = PersistentUtils.ReadBool(reader);
			m_persistentAutoAttackSettings.m_usePerRestAbilities = PersistentUtils.ReadBool(reader);
			m_persistentAutoAttackSettings.m_autoAttackType = (GameData.AutoAttackType)PersistentUtils.ReadEnum(reader, typeof(GameData.AutoAttackType));
			m_decisionTreeGuids.Clear();
			int decisionTreeCount = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < decisionTreeCount; ++i)
			{
				m_persistentAutoAttackSettings.m_decisionTreeGuids.Add(PersistentUtils.ReadGuid(reader));
			}
			m_persistentAutoAttackSettings.m_decisionTreeSelectionType = (GameData.AIDecisionTreeSelectionType)PersistentUtils.ReadEnum(reader, typeof(GameData.AIDecisionTreeSelectionType));
			// Note: version 1 does not store m_initializedDefaultCustomBehaviors, so it is left unchanged
		}
		#endregion
	}
}
