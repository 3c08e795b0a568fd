/*
 * Keeps one companion's relationship values toward the player and toward other companions, along
 * with the band each one was last resolved at. AddRelationship and AddPlayerRelationship move a
 * value and, through Change, ask PartyManager to queue a conversation whenever the current band
 * differs from the resolved one. ResolveRelationship and ResolvePlayerRelationship then set the
 * resolved band to the current one. A relationship with another companion is created on its first
 * change or resolve, and reads as 0 and Neutral until then. Save and LoadVersion1 share one field
 * order: companion ID, player value and band, then a count and one ID, value and band per
 * companion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Game.GameData;
using Newtonsoft.Json;
using Onyx;

namespace Game
{
	/// <summary>
	/// How one companion feels about the player and about each other companion. Each relationship
	/// is a running value; the threshold band it falls in (see CompanionManager) is its
	/// relationship. A value that leaves its band queues a companion conversation, and the new
	/// band becomes the relationship once it is resolved (after that conversation).
	/// </summary>
	[Serializable]
	public class CompanionAttitude : IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("9b2e5d71-c4a8-4f06-8e3b-05d7f1a6c924");
		/// <summary>
		/// The number Save writes under; Load reads only this version and throws on any other.
		/// </summary>
		public const int SaveVersion = 1;

		[NonSerialized]
		private int m_loadVersion;

		[Serializable]
		private class Relationship
		{
			public int Value;
			/// <summary>
			/// The band last accepted. Change compares the band of Value against this, so a move
			/// stays unresolved until a Resolve call.
			/// </summary>
			public RelationshipThreshold Resolved = RelationshipThreshold.Neutral;
		}

		[Serializable]
		private class PersistentData
		{
			[NonSerialized] public Guid CompanionID = Guid.Empty;
			[NonSerialized] public Relationship Player = new Relationship();
			[NonSerialized] public Dictionary<Guid, Relationship> Companions = new Dictionary<Guid, Relationship>();
		}

		private PersistentData m_persistentCompanionAttitude = new PersistentData();

		public CompanionAttitude()
		{
		}

		/// <summary>
		/// Stores only the companion's ID; Companion looks the data object up again on every read.
		/// </summary>
		public CompanionAttitude(CompanionGameData companion)
		{
			m_persistentCompanionAttitude.CompanionID = companion.ID;
		}

		public CompanionGameData Companion
		{
			// Looked up on each call; the as cast gives null when the found object is not a
			// CompanionGameData.
			get { return ResourceManager.GetGameDataObject(m_persistentCompanionAttitude.CompanionID) as CompanionGameData; }
		}

		/// <summary>
		/// The band a relationship value falls in, from the companion settings.
		/// </summary>
		public static RelationshipThreshold GetThreshold(int value)
		{
			return CompanionManager.GetRelationshipFromValue(value);
		}

		#region Companions
		public int GetRelationshipValue(CompanionGameData otherCompanion)
		{
			// Reads without creating an entry, so asking about a companion never met adds nothing
			// to the save.
			Relationship relationship = FindRelationship(otherCompanion, false);
			return relationship != null ? relationship.Value : 0;
		}

		public RelationshipThreshold GetRelationship(CompanionGameData otherCompanion)
		{
			Relationship relationship = FindRelationship(otherCompanion, false);
			// Returns the resolved band, not the band of the current value: a value that has
			// crossed into a new band reports the old one until ResolveRelationship.
			return relationship != null ? relationship.Resolved : RelationshipThreshold.Neutral;
		}

		/// <summary>
		/// Moves the relationship by value toward the axis (down for Negative). Leaving the current
		/// band queues a conversation about the new one.
		/// </summary>
		public void AddRelationship(CompanionGameData otherCompanion, int value, Axis axis)
		{
			if (otherCompanion == null)
			{
				return;
			}
			// Created on first change with Value 0 and Resolved Neutral.
			Relationship relationship = FindRelationship(otherCompanion, true);
			// Example: Resolved is Neutral and the value moves into the next band, so Change
			// returns true and that band is queued. Every further change before resolution queues
			// again, while a move back into the resolved band queues nothing.
			if (Change(relationship, value, axis) && PartyManager.Instance != null)
			{
				PartyManager.Instance.AddPendingCompanionConversation(CompanionInstanceID.GetSpecialGuid(Companion), otherCompanion, GetThreshold(relationship.Value));
			}
		}

		public void ResolveRelationship(CompanionGameData otherCompanion)
		{
			// Creates a missing entry, so resolving an unmet companion stores value 0 and the band
			// of 0.
			Relationship relationship = FindRelationship(otherCompanion, true);
			relationship.Resolved = GetThreshold(relationship.Value);
		}
		#endregion

		#region Player
		public int GetPlayerRelationshipValue()
		{
			return m_persistentCompanionAttitude.Player.Value;
		}

		public RelationshipThreshold GetPlayerRelationship()
		{
			return m_persistentCompanionAttitude.Player.Resolved;
		}

		public void AddPlayerRelationship(int value, Axis axis)
		{
			Relationship relationship = m_persistentCompanionAttitude.Player;
			// Same rule as AddRelationship, using the player relationship, which always exists.
			if (Change(relationship, value, axis) && PartyManager.Instance != null)
			{
				PartyManager.Instance.AddPendingPlayerCompanionConversation(CompanionInstanceID.GetSpecialGuid(Companion), GetThreshold(relationship.Value));
			}
		}

		public void ResolvePlayerRelationship()
		{
			m_persistentCompanionAttitude.Player.Resolved = GetThreshold(m_persistentCompanionAttitude.Player.Value);
		}
		#endregion

		/// <summary>
		/// The relationships that are not neutral, one line each; empty when there are none.
		/// </summary>
		public string DebugLog()
		{
			StringBuilder sb = new StringBuilder();
			CompanionGameData companion = Companion;
			// Falls back to the raw ID when the companion data cannot be found.
			string name = companion != null ? companion.DebugName : m_persistentCompanionAttitude.CompanionID.ToString();
			// Only non-zero values are listed, whatever their resolved band.
			if (m_persistentCompanionAttitude.Player.Value != 0)
			{
				sb.AppendLine(name + " x Player: " + m_persistentCompanionAttitude.Player.Value + " (" + m_persistentCompanionAttitude.Player.Resolved + ")");
			}
			foreach (KeyValuePair<Guid, Relationship> pair in m_persistentCompanionAttitude.Companions)
			{
				if (pair.Value.Value != 0)
				{
					CompanionGameData other = ResourceManager.GetGameDataObject(pair.Key) as CompanionGameData;
					sb.AppendLine(name + " x " + (other != null ? other.DebugName : pair.Key.ToString()) + ": " + pair.Value.Value + " (" + pair.Value.Resolved + ")");
				}
			}
			// TrimEnd drops the final line break.
			return sb.ToString().TrimEnd();
		}

		/// <summary>
		/// Applies the change and tells whether the value left the resolved band.
		/// </summary>
		private static bool Change(Relationship relationship, int value, Axis axis)
		{
			// The sign of value is ignored: its magnitude is subtracted for Axis.Negative and
			// added for any other axis. Example: value -5 becomes -5 with Axis.Negative and +5
			// otherwise.
			relationship.Value += (axis == Axis.Negative) ? -Mathf.Abs(value) : Mathf.Abs(value);
			return GetThreshold(relationship.Value) != relationship.Resolved;
		}

		private Relationship FindRelationship(CompanionGameData otherCompanion, bool create)
		{
			if (otherCompanion == null)
			{
				return null;
			}
			Relationship relationship;
			// With create false, a missing ID gives null and nothing is added.
			if (!m_persistentCompanionAttitude.Companions.TryGetValue(otherCompanion.ID, out relationship) && create)
			{
				relationship = new Relationship();
				m_persistentCompanionAttitude.Companions.Add(otherCompanion.ID, relationship);
			}
			return relationship;
		}

		#region IPersistentData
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
			// This write order must match LoadVersion1 exactly.
			PersistentUtils.WriteGuid(writer, m_persistentCompanionAttitude.CompanionID);
			PersistentUtils.WriteInt(writer, m_persistentCompanionAttitude.Player.Value);
			PersistentUtils.WriteEnum(writer, m_persistentCompanionAttitude.Player.Resolved);
			// The count goes before the pairs so the reader knows how many entries follow.
			PersistentUtils.WriteInt(writer, m_persistentCompanionAttitude.Companions.Count);
			foreach (KeyValuePair<Guid, Relationship> pair in m_persistentCompanionAttitude.Companions)
			{
				PersistentUtils.WriteGuid(writer, pair.Key);
				PersistentUtils.WriteInt(writer, pair.Value.Value);
				PersistentUtils.WriteEnum(writer, pair.Value.Resolved);
			}
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonGuid(writer, "CompanionID", m_persistentCompanionAttitude.CompanionID);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "PlayerValue", m_persistentCompanionAttitude.Player.Value);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonEnum(writer, "PlayerRelationship", m_persistentCompanionAttitude.Player.Resolved);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonArrayBegin(writer, "Companions");
			bool first = true;
			foreach (KeyValuePair<Guid, Relationship> pair in m_persistentCompanionAttitude.Companions)
			{
				if (!first)
				{
					PersistentUtils.WriteJsonComma(writer);
				}
				first = false;
				// Each companion is written as its ID mapped to text such as "12 (Neutral)", the
				// value followed by the resolved band.
				PersistentUtils.WriteJsonKeyValuePair(writer, pair.Key, pair.Value.Value + " (" + pair.Value.Resolved + ")");
			}
			PersistentUtils.WriteJsonArrayEnd(writer);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			// Kept so the version that was read is known after loading.
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					LoadVersion1(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into CompanionAttitude.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}

		private void LoadVersion1(BinaryReader reader)
		{
			m_persistentCompanionAttitude.CompanionID = PersistentUtils.ReadGuid(reader);
			m_persistentCompanionAttitude.Player.Value = PersistentUtils.ReadInt(reader);
			m_persistentCompanionAttitude.Player.Resolved = (RelationshipThreshold)PersistentUtils.ReadEnum(reader, typeof(RelationshipThreshold));
			// Cleared first so a load replaces the relationships already held instead of merging
			// with them.
			m_persistentCompanionAttitude.Companions.Clear();
			int count = PersistentUtils.ReadInt(reader);
			for (int i = 0; i < count; ++i)
			{
				Relationship relationship = new Relationship();
				Guid otherID = PersistentUtils.ReadGuid(reader);
				relationship.Value = PersistentUtils.ReadInt(reader);
				relationship.Resolved = (RelationshipThreshold)PersistentUtils.ReadEnum(reader, typeof(RelationshipThreshold));
				// Indexer assignment: an ID repeated in the stream keeps its last entry instead of
				// throwing.
				m_persistentCompanionAttitude.Companions[otherID] = relationship;
			}
		}
		#endregion
	}
}
