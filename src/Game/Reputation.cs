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
	/// The player's standing with one faction, kept on two axes: good (Positive) and bad
	/// (Negative) deeds, each a percentage. The rank is looked up from where both axes stand.
	/// </summary>
	[Serializable]
	public class Reputation : IPersistentData, IPersistentDataJson
	{
		public static readonly Guid TypeID = new Guid("6a5d0f93-b8e1-4c27-9d64-e2f7a3c15b08");
		public const int SaveVersion = 1;

		/// <summary>
		/// Each axis runs from 0 to this percentage.
		/// </summary>
		public const int MaxAxisValue = 100;

		[NonSerialized]
		private int m_loadVersion;

		/// <summary>
		/// The faction; set again from the saved faction ID after a load.
		/// </summary>
		[NonSerialized]
		public FactionGameData Faction;

		public int Positive;
		public int Negative;

		public Reputation()
		{
		}

		public Reputation(FactionGameData faction)
		{
			Faction = faction;
			Positive = faction.Positive;
			Negative = faction.Negative;
		}

		/// <summary>
		/// Moves the axis up by the strength's change value, kept within 0 and MaxAxisValue.
		/// </summary>
		public void AddReputation(Axis axis, ChangeStrengthGameData strength)
		{
			if (strength == null)
			{
				return;
			}
			if (axis == Axis.Positive)
			{
				Positive = Mathf.Clamp(Positive + strength.ChangeValue, 0, MaxAxisValue);
			}
			else
			{
				Negative = Mathf.Clamp(Negative + strength.ChangeValue, 0, MaxAxisValue);
			}
		}

		/// <summary>
		/// The rank for where both axes stand now; null when no rank fills that cell.
		/// </summary>
		public ReputationRankGameData GetRank()
		{
			return ReputationManager.Instance.GetRankInfo(Positive, Negative);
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
			PersistentUtils.WriteInt(writer, Positive);
			PersistentUtils.WriteInt(writer, Negative);
		}

		public virtual void SaveJson(StringBuilder writer)
		{
			PersistentUtils.WriteJsonInt(writer, "Positive", Positive);
			PersistentUtils.WriteJsonComma(writer);
			PersistentUtils.WriteJsonInt(writer, "Negative", Negative);
		}

		public virtual void Load(BinaryReader reader, int version)
		{
			m_loadVersion = version;
			switch (m_loadVersion)
			{
				case SaveVersion:
					Positive = PersistentUtils.ReadInt(reader);
					Negative = PersistentUtils.ReadInt(reader);
					break;
				default:
					throw new Exception("Invalid version number " + version + " passed into Reputation.");
			}
		}

		public virtual void LoadJson(JsonTextReader jsonReader)
		{
		}
		#endregion
	}
}
