using System;
using System.IO;
using System.Text;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// A conversation waiting to be played because a companion's relationship (with the player or
	/// with another companion) reached a new threshold.
	/// </summary>
	[Serializable]
	public class CompanionConversation : IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("4e81b6a3-0d2f-47c9-a5e8-93c1f0b27d65");
		public const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		/// <summary>
		/// The instance guid of the companion who starts the conversation.
		/// </summary>
		public Guid CompanionID = Guid.Empty;

		/// <summary>
		/// The companion the relationship is with; null when it is with the player.
		/// </summary>
		public CompanionGameData OtherCompanion;

		public RelationshipThreshold Relationship = RelationshipThreshold.Neutral;

		public bool IsPlayer;

		public virtual Guid GetTypeID()
		{
			return TypeID;
		}

		public virtual int GetSaveVersion()
		{
			return SaveVersion;
		}

		public virtual void PreSave() { }

		public virtual void PostLoad() { }

		public virtual bool ShouldSave() { return true; }

		public virtual void Save(BinaryWriter writer)
		{
			PersistentUtils.WriteGuid(writer, CompanionID);
			PersistentUtils.WriteGuid(writer, OtherCompanion != null ? OtherCompanion.ID : Guid.Empty);
			PersistentUtils.WriteEnum(writer, Relationship);
			PersistentUtils.WriteBool(writer, IsPlayer);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "CompanionID", CompanionID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonGuid(writer, "OtherCompanion", OtherCompanion != null ? OtherCompanion.ID : Guid.Empty);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "Relationship", Relationship);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonBool(writer, "IsPlayer", IsPlayer);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					CompanionID = PersistentUtils.ReadGuid(reader);
					OtherCompanion = ResourceManager.GetGameDataObject(PersistentUtils.ReadGuid(reader)) as CompanionGameData;
					Relationship = (RelationshipThreshold)PersistentUtils.ReadEnum(reader, typeof(RelationshipThreshold));
					IsPlayer = PersistentUtils.ReadBool(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into CompanionConversation.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}
	}
}
