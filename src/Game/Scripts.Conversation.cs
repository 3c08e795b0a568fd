using Game.GameData;

namespace Game
{
	/// <summary>
	/// The commands that conversation responses carry for the windows that UIConversationResponse
	/// opens before it moves on: the response's click opens the window, and its accept advances the
	/// conversation to the response node, whose enter scripts then run these.
	/// </summary>
	public static partial class Scripts
	{
		/// <summary>
		/// The player's volley in the running ship duel, ordered in the ship status window: it fires
		/// the cannons left switched on there with the ammunition chosen there. Without a duel
		/// running the duel manager takes no action.
		/// </summary>
		[Script("Player Ship Action Fire Cannons", "Scripts\\Ship Duel")]
		public static void PlayerShipActionFireCannons()
		{
			ShipDuelManager.Instance.DoPlayerAction(new ShipDuelActionKey(ShipDuelActionType.FireCannons));
		}

		/// <summary>
		/// The crew report: the response opens the ship status window on its crew page, where the
		/// crew may be reseated; accepting keeps the seating. The window does all of it, so nothing
		/// is left for the command to do.
		/// </summary>
		[Script("Player Ship Action Report", "Scripts\\Ship Duel")]
		public static void PlayerShipActionReport()
		{
		}

		/// <summary>
		/// Asks for a party member to make the checks that follow: in a scripted interaction the
		/// response opens the party picker, which stores the picked member under the specify index
		/// before it moves on, so nothing is left for the command to do.
		/// </summary>
		[Script("Interaction Select Party Member", "Scripts\\Interaction")]
		[ScriptParam0("Specify Index", "The index of the oei_specified GUID to store the selected character in.", 0)]
		public static void InteractionSelectPartyMember(int specifyIndex)
		{
		}
	}
}
