/*
 * Maps a fixed set of reserved Guids to slots that hold whichever GameDataObject is currently
 * assigned to that role, so looking up one of these Guids returns the current occupant instead of
 * a stored resource. The enum values index both SpecialIDs and s_currentMappings, so their order
 * must match, and Count sizes the mapping array.
 */
using System;
using Onyx;
using Game.UI;
using Game.GameData;
	
namespace Game
{
	public static class SpecialGameDataID
	{
		public enum SpecialGameDataType
		{
			Invalid = 0,
			InteractionSelected = 1,
			ActivePlayerShip = 2,
			Count = 3
		}
		
		public static readonly Guid InvalidGuid = new Guid("12345678-1234-1234-1234-123456789abc");
		public static readonly Guid InteractionSelectedGameDataGuid = new Guid("e12991c5-0000-0000-0000-000000000001");
		public static readonly Guid ActivePlayerShipGameDataGuid = new Guid("81433b00-5819-0000-0000-000000000001");
		
		public const string InvalidString = "12345678-1234-1234-1234-123456789abc";
		public const string InteractionSelectedGameDataString = "e12991c5-0000-0000-0000-000000000001";
		public const string ActivePlayerShipGameDataString = "81433b00-5819-0000-0000-000000000001";

		private static GameDataObject[] s_currentMappings = new GameDataObject[(int)SpecialGameDataType.Count];
		
		public static Guid[] SpecialIDs =
		{
			InvalidGuid,
			InteractionSelectedGameDataGuid,
			ActivePlayerShipGameDataGuid
		};
		
		public static Guid GetSpecialGuid(SpecialGameDataType type)
		{
			return SpecialIDs[(int)type];
		}
		
		/// <summary>
		/// A linear search. A Guid that isn't in the list and InvalidGuid itself both return
		/// Invalid.
		/// </summary>
		public static SpecialGameDataType GetSpecialType(Guid id)
		{
			for(int i = 0; i < SpecialIDs.Length; i++)
			{
				if(SpecialIDs[i] == id)
				{
					return (SpecialGameDataType)i;
				}
			}

			return SpecialGameDataType.Invalid;
		}
		
		/// <summary>
		/// Replaces any earlier object for that role. Passing Count or any out-of-range value
		/// throws IndexOutOfRangeException.
		/// </summary>
		public static void Add(GameDataObject obj, SpecialGameDataType type)
		{
			s_currentMappings[(int)type] = obj;
		}
		
		public static void Remove(SpecialGameDataType type)
		{
			s_currentMappings[(int)type] = null;
		}
		
		public static void Reset()
		{
			for(int i = 0; i < s_currentMappings.Length; i++)
			{
				s_currentMappings[i] = null;
			}
		}
		
		public static T GetGameDataObject<T>(SpecialGameDataType type) where T : GameDataObject
		{
			return s_currentMappings[(int)type] as T;
		}
		
		/// <summary>
		/// A reserved Guid resolves through the current mapping, giving null when nothing is
		/// assigned or the object isn't a T. Any other Guid, including InvalidGuid, goes to
		/// ResourceManager.
		/// </summary>
		public static T GetGameDataObject<T>(Guid id) where T : GameDataObject
		{
			SpecialGameDataType type = GetSpecialType(id);

			if(type != SpecialGameDataType.Invalid)
			{
				return GetGameDataObject<T>(type);
			}

			return ResourceManager.GetGameDataObject<T>(id);
		}
	}
}
