using Game.GameData;
using Onyx;

namespace Game
{
	public static partial class Scripts
	{
		/// <summary>
		/// Tells the player in the message log that the party got the item, how many, and whether
		/// it went to the stash. Nothing is logged when none were added.
		/// </summary>
		public static void LogItemGet(Item item, int quantity, bool stashed)
		{
			if (item != null)
			{
				LogItemGet(item.ItemData, quantity, stashed);
			}
		}

		public static void LogItemGet(ItemGameData item, int quantity, bool stashed)
		{
			if (DataObject.IsNullOrEmpty(item) || quantity <= 0)
			{
				return;
			}
			string message = "Received " + item.GetDisplayName();
			if (quantity > 1)
			{
				message += " (" + quantity + ")";
			}
			if (stashed)
			{
				message += " [stash]";
			}
			Console.AddMessage(message, ConsoleNotifyColor);
		}
	}
}
