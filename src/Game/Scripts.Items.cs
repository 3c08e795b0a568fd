/*
 * Posts a console line announcing a received item, adding its count and a stash mark.
 */
using Game.GameData;
using Onyx;

namespace Game
{
	public static partial class Scripts
	{
		public static void LogItemGet(ItemGameData item, int quantity, bool stashed)
		{
			// Empty items or quantities below one post nothing.
			if (DataObject.IsNullOrEmpty(item) || quantity <= 0)
			{
				return;
			}
			string message = "Received " + item.GetDisplayName();
			// A single item shows no count; 3 gives " (3)".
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
