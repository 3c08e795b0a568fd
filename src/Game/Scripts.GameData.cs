using System;
using Onyx;

namespace Game
{
	public static partial class Scripts
	{
		/// <summary>
		/// The game data record with the Guid, or null when there is none of that type.
		/// </summary>
		public static T GetGameDataByGuid<T>(Guid gameDataGuid) where T : GameDataObject
		{
			return ResourceManager.GetGameDataObject(gameDataGuid) as T;
		}
	}
}
