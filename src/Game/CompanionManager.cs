using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Finds the companion data of characters and holds the companion settings.
	/// </summary>
	public static class CompanionManager
	{
		private static CompanionSettingsGameData s_gameData;

		/// <summary>
		/// The companion settings; their empty form when the game data has none.
		/// </summary>
		public static CompanionSettingsGameData GameData
		{
			get
			{
				if (s_gameData == null)
				{
					s_gameData = ResourceManager.GetFirstGameDataObject<CompanionSettingsGameData>() ?? CompanionSettingsGameData.Empty;
				}
				return s_gameData;
			}
		}

		/// <summary>
		/// The companion whose guid this is, or null when it is no companion's.
		/// </summary>
		public static CompanionGameData GetCompanionData(Guid companionGuid)
		{
			if (companionGuid == Guid.Empty)
			{
				return null;
			}
			IList<CompanionGameData> companions = CustomGameDataLookup.GetAllCompanions();
			for (int i = 0; i < companions.Count; ++i)
			{
				if (companions[i].CompanionGuid == companionGuid)
				{
					return companions[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The companion the character is, or null when it is not a companion.
		/// </summary>
		public static CompanionGameData GetCompanionData(GameObject character)
		{
			if (character == null)
			{
				return null;
			}
			CompanionInstanceID instanceID = character.GetComponent<CompanionInstanceID>();
			return (instanceID != null) ? GetCompanionData(instanceID.GetCompanionGuid()) : null;
		}

		public static CompanionGameData GetCompanionData(PartyMemberData partyMemberData)
		{
			return (partyMemberData != null) ? GetCompanionData(partyMemberData.PartyMemberReferenceGuid) : null;
		}

		/// <summary>
		/// The threshold a relationship value falls in: the highest one whose lowest value it
		/// reaches.
		/// </summary>
		public static RelationshipThreshold GetRelationshipFromValue(int value)
		{
			CompanionSettingsGameData settings = GameData;
			if (value >= settings.VeryPositiveThreshold)
			{
				return RelationshipThreshold.VeryPositive;
			}
			if (value >= settings.PositiveThreshold)
			{
				return RelationshipThreshold.Positive;
			}
			if (value >= settings.NeutralThreshold)
			{
				return RelationshipThreshold.Neutral;
			}
			if (value >= settings.NegativeThreshold)
			{
				return RelationshipThreshold.Negative;
			}
			return RelationshipThreshold.VeryNegative;
		}
	}
}
