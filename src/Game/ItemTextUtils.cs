using Onyx;
using Game.GameData;

namespace Game
{
	public static class ItemTextUtils
	{
		public static string GetText(int stringId)
		{
			// Every item lookup goes to the Items table.
			return StringTableManager.GetText(StringTableType.Items, stringId);
		}

		public static string GetDescription(ItemGameData data)
		{
			return GetText(data.DescriptionText);
		}
	}
}
