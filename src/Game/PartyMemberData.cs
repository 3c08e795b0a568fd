/*
 * Keeps one party member's saved record in a nested PersistentData object, which the stored
 * properties read and write through, and holds a separate, unsaved link to the member's live
 * PartyMember component. InitializePartyMemberData or LinkPartyMemberReferences resolve that link
 * by guid and point the component back at this record, so both read the same AutoAttackSettings.
 * Before a binary save, PreSave copies level, experience, name and the player flag from the live
 * character. Save then writes the fields in a fixed order that LoadVersion1 reads back in the same
 * order. A binary load of any version other than 1 throws.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// The party's record of one member: who it is (the guid of its object), its place and status
	/// in the party, and what the roster shows while the member's object is not loaded (name,
	/// level, experience, portrait). The live PartyMember component is linked through
	/// PartyMemberReference.
	/// </summary>
	[Serializable]
	public class PartyMemberData : IPersistentData, IPersistentDataJson
	{
		/// <summary>
		/// Returned by GetTypeID to identify this kind of record to the persistence code.
		/// </summary>
		public static readonly Guid TypeID = new Guid("f1c83e57-2a9b-4d06-b4e2-7d5a90c61f38");
		/// <summary>
		/// Load accepts only this number, and the layout Save writes is the one LoadVersion1 reads.
		/// </summary>
		public const int SaveVersion = 1;

		/// <summary>
		/// The version given to the last Load call; it is not saved.
		/// </summary>
		[NonSerialized]
		private int m_loadVersion;

		/// <summary>
		/// Save and LoadVersion1 write and read these fields one by one in a fixed order, rather
		/// than by serializing the class.
		/// </summary>
		[Serializable]
		private class PersistentData
		{
			[NonSerialized] public Guid PartyMemberReferenceGuid = Guid.Empty;
			/// <summary>
			/// Empty means the member has no master, and MasterPartyMember then returns null.
			/// </summary>
			[NonSerialized] public Guid MasterReferenceGuid = Guid.Empty;
			/// <summary>
			/// Undefined is not Primary, so a record whose type was never set counts as secondary
			/// in IsSecondaryPartyMember.
			/// </summary>
			[NonSerialized] public PartyMemberType MemberType = PartyMemberType.Undefined;
			[NonSerialized] public PartyMemberStatus MemberStatus = PartyMemberStatus.NotInParty;
			[NonSerialized] public string Name = string.Empty;
			[NonSerialized] public int Level;
			[NonSerialized] public int Experience;
			[NonSerialized] public string SmallPortraitData = string.Empty;
			[NonSerialized] public bool IsPlayer;
			[NonSerialized] public bool IsPlayerMade;
			[NonSerialized] public bool IsSidekick;
			/// <summary>
			/// Built with the true argument for a fresh record, but LoadVersion1 replaces it with
			/// one from the parameterless constructor before loading into it.
			/// </summary>
			[NonSerialized] public AutoAttackSettings AutoAttackSettings = new AutoAttackSettings(true);
		}

		/// <summary>
		/// The one store of saved values; each stored property wraps a field of it.
		/// </summary>
		private PersistentData m_persistentPartyMemberData = new PersistentData();

		/// <summary>
		/// The live component of this member, while its object exists.
		/// </summary>
		[NonSerialized]
		private PartyMember m_partyMemberReference;

		#region Properties
		public Guid PartyMemberReferenceGuid
		{
			get { return m_persistentPartyMemberData.PartyMemberReferenceGuid; }
			set { m_persistentPartyMemberData.PartyMemberReferenceGuid = value; }
		}

		/// <summary>
		/// For a member that belongs to another member (a summon or a companion's companion), the
		/// guid of that master; Empty otherwise.
		/// </summary>
		public Guid MasterReferenceGuid
		{
			get { return m_persistentPartyMemberData.MasterReferenceGuid; }
			set { m_persistentPartyMemberData.MasterReferenceGuid = value; }
		}

		public PartyMember PartyMemberReference
		{
			get { return m_partyMemberReference; }
			set { m_partyMemberReference = value; }
		}

		public PartyMember MasterPartyMember
		{
			get
			{
				if (MasterReferenceGuid == Guid.Empty)
				{
					return null;
				}
				// Looked up by guid on every read, not cached: the result is null when there is no
				// master, when no object has that guid, or when that object has no PartyMember.
				GameObject masterObject = InstanceID.GetObjectByID(MasterReferenceGuid);
				return masterObject != null ? masterObject.GetComponent<PartyMember>() : null;
			}
		}

		public PartyMemberType MemberType
		{
			get { return m_persistentPartyMemberData.MemberType; }
			set { m_persistentPartyMemberData.MemberType = value; }
		}

		public PartyMemberStatus MemberStatus
		{
			get { return m_persistentPartyMemberData.MemberStatus; }
			set { m_persistentPartyMemberData.MemberStatus = value; }
		}

		public bool IsMemberStatusAnyActive
		{
			get { return PartyManager.IsActiveStatus(MemberStatus); }
		}

		public bool IsMemberStatusAnyInactive
		{
			get { return PartyManager.IsInactiveStatus(MemberStatus); }
		}

		public string Name
		{
			get { return m_persistentPartyMemberData.Name; }
			set { m_persistentPartyMemberData.Name = value; }
		}

		public int Level
		{
			get { return m_persistentPartyMemberData.Level; }
			set { m_persistentPartyMemberData.Level = value; }
		}

		public int Experience
		{
			get { return m_persistentPartyMemberData.Experience; }
			set { m_persistentPartyMemberData.Experience = value; }
		}

		public string SmallPortraitData
		{
			get { return m_persistentPartyMemberData.SmallPortraitData; }
			set { m_persistentPartyMemberData.SmallPortraitData = value; }
		}

		public bool IsPlayer
		{
			get { return m_persistentPartyMemberData.IsPlayer; }
			set { m_persistentPartyMemberData.IsPlayer = value; }
		}

		/// <summary>
		/// A character made by the player (an adventurer) rather than a story companion.
		/// </summary>
		public bool IsPlayerMade
		{
			get { return m_persistentPartyMemberData.IsPlayerMade; }
			set { m_persistentPartyMemberData.IsPlayerMade = value; }
		}

		public bool IsSidekick
		{
			get { return m_persistentPartyMemberData.IsSidekick; }
			set { m_persistentPartyMemberData.IsSidekick = value; }
		}

		public AutoAttackSettings AutoAttackSettings
		{
			get { return m_persistentPartyMemberData.AutoAttackSettings; }
			set { m_persistentPartyMemberData.AutoAttackSettings = value; }
		}

		public bool IsSecondaryPartyMember()
		{
			// True for every member type except Primary, Undefined included.
			return MemberType != PartyMemberType.Primary;
		}
		#endregion

		#region Linking
		/// <summary>
		/// Sets who this data is for and links the live component when the object exists.
		/// </summary>
		public void InitializePartyMemberData(Guid partyMemberGuid, PartyMemberType memberType)
		{
			// Set before linking, since LinkPartyMemberReferences finds the object by this guid.
			PartyMemberReferenceGuid = partyMemberGuid;
			MemberType = memberType;
			LinkPartyMemberReferences();
		}

		/// <summary>
		/// Finds the member's object by its guid and links its PartyMember component to this data
		/// (and this data's settings to it).
		/// </summary>
		public void LinkPartyMemberReferences()
		{
			GameObject memberObject = InstanceID.GetObjectByID(PartyMemberReferenceGuid);
			// The link is rebuilt on every call, so if the object is not found an earlier link is
			// dropped to null.
			m_partyMemberReference = (memberObject != null) ? memberObject.GetComponent<PartyMember>() : null;
			if (m_partyMemberReference != null)
			{
				// Linking both ways makes the component's PartyMemberData this record, so its
				// AutoAttackSettings and status checks read from here.
				m_partyMemberReference.PartyMemberData = this;
				AutoAttackSettings.InitializePartyMemberData(m_partyMemberReference);
			}
		}

		/// <summary>
		/// Copies what the roster shows from the live character, so it is known while the object
		/// is stored away.
		/// </summary>
		public void SyncDataFromReference()
		{
			if (m_partyMemberReference == null)
			{
				return;
			}
			GameObject memberObject = m_partyMemberReference.gameObject;
			CharacterStats stats = memberObject.GetComponent<CharacterStats>();
			if (stats != null)
			{
				// Level and experience stay as stored when the character has no CharacterStats;
				// the name and player flag are overwritten on every sync.
				Level = stats.Level;
				Experience = stats.Experience;
			}
			Name = CharacterStatsUtility.Name(memberObject);
			// True only when this member's object is the player character's object, and false
			// whenever no player character is set.
			IsPlayer = GameState.PlayerCharacter != null && GameState.PlayerCharacter.gameObject == memberObject;
		}

		/// <summary>
		/// Gives the live character this data's settings.
		/// </summary>
		public void SyncDataToReference()
		{
			if (m_partyMemberReference == null)
			{
				return;
			}
			// Gives the component this record and sets the settings up for it again.
			m_partyMemberReference.PartyMemberData = this;
			AutoAttackSettings.InitializePartyMemberData(m_partyMemberReference);
		}

		/// <summary>
		/// The live character's name when it is loaded, else the stored one.
		/// </summary>
		public string GetName()
		{
			if (m_partyMemberReference != null)
			{
				// A loaded character's current name is preferred to the copy stored at the last
				// sync.
				return CharacterStatsUtility.Name(m_partyMemberReference.gameObject);
			}
			return Name;
		}
		#endregion

		#region IPersistentData
		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual void PreSave()
		{
			// Refreshes the roster values so the save holds current ones; with no live link the
			// stored values are written unchanged.
			SyncDataFromReference();
		}

		public virtual void PostLoad() { }

		public virtual bool ShouldSave() { return true; }

		public virtual void Save(BinaryWriter writer)
		{
			// The binary layout carries no field names, so this order must match LoadVersion1
			// field for field.
			PersistentUtils.WriteGuid(writer, m_persistentPartyMemberData.PartyMemberReferenceGuid);
			PersistentUtils.WriteGuid(writer, m_persistentPartyMemberData.MasterReferenceGuid);
			PersistentUtils.WriteEnum(writer, m_persistentPartyMemberData.MemberType);
			PersistentUtils.WriteEnum(writer, m_persistentPartyMemberData.MemberStatus);
			// A null name is written as an empty string, and the portrait data below likewise.
			PersistentUtils.WriteString(writer, m_persistentPartyMemberData.Name ?? string.Empty);
			PersistentUtils.WriteInt(writer, m_persistentPartyMemberData.Level);
			PersistentUtils.WriteInt(writer, m_persistentPartyMemberData.Experience);
			PersistentUtils.WriteString(writer, m_persistentPartyMemberData.SmallPortraitData ?? string.Empty);
			PersistentUtils.WriteBool(writer, m_persistentPartyMemberData.IsPlayer);
			PersistentUtils.WriteBool(writer, m_persistentPartyMemberData.IsPlayerMade);
			PersistentUtils.WriteBool(writer, m_persistentPartyMemberData.IsSidekick);

			// The settings' own version is written before their data so LoadVersion1 can read it
			// first and pass it to AutoAttackSettings.Load.
			PersistentUtils.WriteInt(writer, m_persistentPartyMemberData.AutoAttackSettings.GetSaveVersion());
			// The settings get their own PreSave here, since only this record is saved directly.
			m_persistentPartyMemberData.AutoAttackSettings.PreSave();
			m_persistentPartyMemberData.AutoAttackSettings.Save(writer);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "PartyMemberReferenceGuid", m_persistentPartyMemberData.PartyMemberReferenceGuid);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "MasterReferenceGuid", m_persistentPartyMemberData.MasterReferenceGuid);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "MemberType", m_persistentPartyMemberData.MemberType);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "MemberStatus", m_persistentPartyMemberData.MemberStatus);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonString(writer, "Name", m_persistentPartyMemberData.Name);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Level", m_persistentPartyMemberData.Level);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Experience", m_persistentPartyMemberData.Experience);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonString(writer, "SmallPortraitData", m_persistentPartyMemberData.SmallPortraitData);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsPlayer", m_persistentPartyMemberData.IsPlayer);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsPlayerMade", m_persistentPartyMemberData.IsPlayerMade);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsSidekick", m_persistentPartyMemberData.IsSidekick);
			// This comma sits between IsSidekick and whatever the settings write next.
			PersistentUtils.WriteJsonComma(writer);
			m_persistentPartyMemberData.AutoAttackSettings.PreSave();
			m_persistentPartyMemberData.AutoAttackSettings.SaveJson(writer);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			// Stored before the check, so an unknown version is still recorded when the exception
			// is thrown.
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into PartyMemberData.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentPartyMemberData.PartyMemberReferenceGuid = PersistentUtils.ReadGuid(reader);
			m_persistentPartyMemberData.MasterReferenceGuid = PersistentUtils.ReadGuid(reader);
			m_persistentPartyMemberData.MemberType = (PartyMemberType)PersistentUtils.ReadEnum(reader, typeof(PartyMemberType));
			m_persistentPartyMemberData.MemberStatus = (PartyMemberStatus)PersistentUtils.ReadEnum(reader, typeof(PartyMemberStatus));
			m_persistentPartyMemberData.Name = PersistentUtils.ReadString(reader);
			m_persistentPartyMemberData.Level = PersistentUtils.ReadInt(reader);
			m_persistentPartyMemberData.Experience = PersistentUtils.ReadInt(reader);
			m_persistentPartyMemberData.SmallPortraitData = PersistentUtils.ReadString(reader);
			m_persistentPartyMemberData.IsPlayer = PersistentUtils.ReadBool(reader);
			m_persistentPartyMemberData.IsPlayerMade = PersistentUtils.ReadBool(reader);
			m_persistentPartyMemberData.IsSidekick = PersistentUtils.ReadBool(reader);

			int autoAttackVersion = PersistentUtils.ReadInt(reader);
			// A new settings object replaces the one built with the record, and loads the saved
			// values with the version read just above.
			m_persistentPartyMemberData.AutoAttackSettings = new AutoAttackSettings();
			m_persistentPartyMemberData.AutoAttackSettings.Load(reader, autoAttackVersion);
		}
		#endregion
	}
}
