using Onyx;

namespace Game
{
	/// <summary>
	/// Helpers for things made from game data (items, abilities, status effects...): whether an
	/// instance was made from given data, debug names, and text linked to the data's tooltip.
	/// </summary>
	public static class GameDataUtility
	{
		/// <summary>
		/// True when the instance was made from the data (compared by ID); false when either is
		/// missing.
		/// </summary>
		public static bool IsInstanceOf(this IGameDataInstance instance, GameDataObject data)
		{
			if (instance == null || data == null)
			{
				return false;
			}
			GameDataObject instanceData = instance.GetGameData();
			return instanceData != null && instanceData.ID == data.ID;
		}

		/// <summary>
		/// The debug name of the data the instance was made from.
		/// </summary>
		public static string GetDebugName(this IGameDataInstance instance)
		{
			if (instance == null)
			{
				return "null";
			}
			return GameDataObject.GetDebugName(instance.GetGameData());
		}

		public static string GetDebugName(GameDataObject data)
		{
			return GameDataObject.GetDebugName(data);
		}

		/// <summary>
		/// The text as a link to the data's tooltip; the plain text when there is no data.
		/// </summary>
		public static string AddGameDataLink(GameDataObject data, string text)
		{
			if (DataObject.IsNullOrEmpty(data))
			{
				return text;
			}
			return TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, data.ID.ToString(), text);
		}

		/// <summary>
		/// The data's display name, linked to its tooltip.
		/// </summary>
		public static string GetDisplayNameWithLink(GameDataObject data)
		{
			IDisplayName displayName = data as IDisplayName;
			string name = (displayName != null) ? IDisplayNameUtilities.GetName(displayName) : GetDebugName(data);
			return AddGameDataLink(data, name);
		}
	}
}
